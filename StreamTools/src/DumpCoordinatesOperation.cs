/*
 * Prints every index entry of every stream in a recording to the console in time order, with its
 * stream name and the NMEA text of its geographic coordinates. Execute reads each stream's ".idx"
 * file as Base128-prefixed IndexEntry records through FetchStream. It transforms each record into
 * an IMessage paired with its stream name. DumpEntries then sorts all pairs by local time and
 * writes one line per entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Data;
using Telviren.SDK.Messages;

namespace StreamTools {
    class DumpCoordinatesOperationFactory : IOperationFactory {
        public string Name {
            get { return "coordinates"; }
        }

        public IOperation Create(string[] arguments) {
            if (arguments.Length < 2) {
                Console.WriteLine("Usage: {0} <directory>", arguments[0]);
                return null;
            }

            return new DumpCoordinatesOperation(arguments[1]);
        }
    }

    class DumpCoordinatesOperation : OperationBase, IOperation {
        private string _path;
        public DumpCoordinatesOperation(string path) {
            _path = path;
        }

        public void Execute() {
            var messagePairs = new List<KeyValuePair<string, IMessage>>();
            var recording = new Telviren.SDK.Data.Entities.Recording(_path);
            foreach (var stream in recording.Streams) {
                // FetchStream is lazy, so each index file is opened, read and closed during this
                // AddRange.
                messagePairs.AddRange(FetchStream<Telviren.SDK.ProtocolBuffers.IndexEntry>(Path.Combine(_path, stream.Name + ".idx"), ProtoBuf.PrefixStyle.Base128)
                    .Select(x => new KeyValuePair<string, IMessage>(stream.Name, MessageTransformFactory.TransformMessage(x))));
            }

            DumpEntries(messagePairs);
        }

        private void DumpEntries(List<KeyValuePair<string, IMessage>> messagePairs) {
            // GetTime uses the first UTC time coordinate and throws if a message has none, and
            // OrderBy is stable, so entries with equal times keep their stream order.
            var orderedPairs = messagePairs.OrderBy(x => GetTime(x.Value)).ToList();
            foreach (var message in orderedPairs) {
                var geoCoordinates = message.Value.Coordinates.OfType<IGeographicCoordinate>().ToList();
                // The millisecond is printed as a separate field because default DateTime text
                // omits it, and the coordinate field is empty when an entry has no geographic
                // coordinates.
                Console.WriteLine("{0} {1} {2}\t{3}", GetTime(message.Value), GetTime(message.Value).Millisecond, message.Key, string.Join(" - ", geoCoordinates.Select(x => x.NMEA)));
            }
        }
    }
}
