/*
 * One message from a source bundles lists of coordinates, system info, commands, data, events and
 * sensors; an IMessageSink receives messages together with the object that sent them.
 */
using System;
using System.Collections.Generic;

using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.SystemInfo;
using Telviren.SDK.Interfaces.Messages.Commands;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Interfaces.Messages.Events;
using Telviren.SDK.Interfaces.Messages.Sensors;

namespace Telviren.SDK.Interfaces.Messages
{
    public interface IMessage
    {
        String SourceId { get; }
        IList<ICoordinate> Coordinates { get; }
        IList<ISystemInfo> SystemInfoCollection { get; }
        IList<ICommand> Commands { get; }
        IList<IData> Data { get; }
        IList<IEvent> Events { get; }
        IList<ISensor> Sensors { get; }
    }

    public interface IMessageSink
    {
        /// <summary>
        /// source is the sender object, separate from the message's own SourceId string.
        /// </summary>
        void ReceiveMessage(Object source, IMessage message);
    }
}
