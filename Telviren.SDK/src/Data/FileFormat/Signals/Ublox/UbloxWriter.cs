/*
 * Converts the Ublox logs of a recording into raw receiver byte files. Process(signal) searches
 * the recording's path and all its subfolders for Ublox*.dat files. It hands each one to
 * Process(string), which reads the file as a protobuf recording message by message and writes the
 * payloads of tagged messages, in read order, into a .ubx file beside it.
 */
using System;
using System.IO;
using System.Linq;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.Messages.Data;

namespace Telviren.SDK.Data.FileFormat.Signals.Ublox
{
    public class UbloxWriter : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            var logs = Directory.EnumerateFiles(signal.RecordingInfo.Path, "Ublox*.dat", SearchOption.AllDirectories);

            foreach (var log in logs)
            {
                this.Process(log);
            }
        }

        private void Process(string ublox)
        {
            try
            {
                FileInfo file = new FileInfo(ublox);
                // The output keeps the folder and base name, so Ublox_A.dat becomes Ublox_A.ubx,
                // and FileMode.Create below overwrites any .ubx already there.
                FileInfo converted = new FileInfo(Path.Combine(file.Directory.FullName, Path.GetFileNameWithoutExtension(ublox) + ".ubx"));

                using (Stream stream = File.Open(converted.FullName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    using (var protoReader = RecordingStreamsFactory.GetProtobufRecordingStream(ublox).CreateReader())
                    {
                        IMessage msg;
                        while ((msg = protoReader.ReadNext()) != null)
                        {
                            foreach (var coordinateElement in msg.Coordinates.OfType<GeographicCoordinate>())
                            {
                                // Only single-payload messages tagged with the Telviren Ublox
                                // marker carry raw receiver bytes. A message with several such
                                // coordinates writes its payload once per match.
                                if (coordinateElement.NMEA.Contains("Telviren Ublox") && msg.Data.Count == 1)
                                {
                                    RawData data = (RawData)msg.Data[0];
                                    // Payloads are appended back to back with no framing, so the
                                    // .ubx is the plain concatenation of the receiver bytes.
                                    stream.Write(data.Data, 0, data.Data.Count());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a data item that is not RawData, ends this log only: the
                // exception is printed, a partly written .ubx stays on disk, and the caller's loop
                // moves on to the next log.
                Console.WriteLine(e);
            }
        }
    }
}
