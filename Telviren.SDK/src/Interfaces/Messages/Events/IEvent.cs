/*
 * Base message event, holding nothing but a list of attributes.
 */
using System.Collections.Generic;

using Telviren.SDK.Interfaces.Messages.Attributes;

namespace Telviren.SDK.Interfaces.Messages.Events
{
    public interface IEvent
    {
        System.Collections.Generic.IList<Attributes.IAttribute> Attributes { get; }
    }
}
