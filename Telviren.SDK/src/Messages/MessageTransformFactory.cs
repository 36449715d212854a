/*
 * Turns decoded protocol-buffer structures into Message objects. Each TransformMessage overload
 * creates a Message and calls private Add helpers. Each helper runs every item through its
 * per-kind factory and appends the result to the matching list. Coordinate and data results that
 * come back null are skipped, while command, event and sensor results are appended exactly as
 * returned.
 */
namespace Telviren.SDK.Messages
{
	#region using directives

	using System.Collections.Generic;
	using System.Linq;

	using Telviren.SDK.Data.Types;
	using Telviren.SDK.Interfaces.Messages;
	using Telviren.SDK.Interfaces.Messages.Coordinates;
	using Telviren.SDK.Interfaces.Messages.SystemInfo;
	using Telviren.SDK.Messages.SystemInfo;
	using Telviren.SDK.ProtocolBuffers;
	using Telviren.SDK.ProtocolBuffers.Coordinates;

	#endregion

	public static class MessageTransformFactory
	{
        #region Public methods

        /// <summary>
        /// Index entries carry no source id, so the message gets an empty one.
        /// </summary>
        public static IMessage TransformMessage(IndexEntry indexEntry)
        {
            var result = new Message();
            AddCoordinates(result, indexEntry.Coordinates);
            // Full data items take priority: the coordinate-only DataCoordinates are used only
            // when Data is empty, so the two are never combined.
            if (indexEntry.Data.Any())
            {
                AddData(result, indexEntry.Data);
            }
            else
            {
                AddDataCoordinates(result, indexEntry.DataCoordinates);
            }
            return result;
            
        }

        public static IMessage TransformMessage(BaseType baseMessage)
        {
            // Collections are filled in a fixed order, and each list keeps its items in the order
            // they appear in the base message.
            var result = new Message(baseMessage.SourceId);

            AddCoordinates(result, baseMessage.Coordinates);
            AddSystemInfo(result, baseMessage.SystemInfo);
            AddCommands(result, baseMessage.Commands);
            AddData(result, baseMessage.Data);
            AddEvents(result, baseMessage.Events);
            AddSensors(result, baseMessage.Sensors);


            return result;
        }

        private static void AddSensors(Message result, List<ProtocolBuffers.Sensors.Sensor> sensors)
        {
            foreach (var sensor in sensors)
            {
                result.Sensors.Add(SensorFactory.GetSensor(sensor));
            }
        }

        private static void AddEvents(Message result, List<ProtocolBuffers.Events.Event> events)
        {
            foreach (var evt in events)
            {
                // EventFactory returns null for non-generic events, so this list can hold null
                // entries.
                result.Events.Add(EventFactory.GetEvent(evt));                
            }
        }

	    private static void AddCommands(Message result, List<ProtocolBuffers.Commands.Command> commands)
        {
            foreach (var command in commands)
            {
                result.Commands.Add(CommandFactory.GetCommand(command));
            }
        }

        private static void AddSystemInfo(Message result, List<ProtocolBuffers.SystemInfo.BaseSystemInfo> systemInfos)
        {
            foreach (var info in systemInfos)
            {
                var systemInfo = new SystemInfo.SystemInfo();

                // Without a specified value, CpuUsage keeps whatever SystemInfo sets by default.
                if (info.CpuUsageSpecified)
                {
                    systemInfo.CpuUsage = info.CpuUsage;
                }
                foreach (var space in info.DiskSpaceInfo)
                {
                    // Each disk space record is wrapped one-to-one, in message order.
                    systemInfo.DiskSpaceInfoCollection.Add(new DiskSpaceInfo(space));
                }

                result.SystemInfoCollection.Add(systemInfo);
            }
        }

        private static void AddCoordinates(Message result, List<Coordinate> coordinates)
        {
            foreach (var coordinate in coordinates)
            {
                // Coordinates that CoordinateFactory returns as null are omitted, so the list can
                // be shorter than the input.
                var c = CoordinateFactory.Transform(coordinate);
                if (c != null)
                {
                    result.Coordinates.Add(c);
                }
            }
        }

        private static void AddData(Message result, List<ProtocolBuffers.Data.Data> datas)
        {
            foreach (var d in datas)
            {
                // A null result from DataFactory is skipped rather than added.
                var newData = DataFactory.Transform(d);
                if (newData != null)
                {
                    result.Data.Add(newData);
                }


            }
        }

        private static void AddDataCoordinates(Message result, List<IndexEntryDataCoordinates> dataCoordinates)
        {
            foreach (var d in dataCoordinates)
            {
                // Applies the same null filtering as AddData, using DataFactory's
                // IndexEntryDataCoordinates overload.
                var newData = DataFactory.Transform(d);
                if (newData != null)
                {
                    result.Data.Add(newData);
                }


            }
        }

        public static IMessage TransformMessage(TelvirenObject obj)
        {
            return null;
        }
        #endregion
    }
}
