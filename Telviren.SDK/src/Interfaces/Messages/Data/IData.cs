/*
 * Base for message data: an id, attached coordinates and attributes, the stream indices it belongs
 * to, and a rational time base.
 */
using System;
using System.Collections.Generic;

using Telviren.SDK.Interfaces.Messages.Attributes;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Types;

namespace Telviren.SDK.Interfaces.Messages.Data
{
    public interface IData
    {
        String DataId { get; }
        IList<ICoordinate> Coordinates { get; }
        IList<Attributes.IAttribute> Attributes { get; }
        IList<string> StreamIndices { get; }
        IRational TimeBase { get; }
    }
}
