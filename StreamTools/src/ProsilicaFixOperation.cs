/*
 * Scans a recording for a specific timing gap and prints where it occurs. Execute loads the frames
 * from the stored path and walks them in order, printing each frame's time and entry count. For
 * every PTS time coordinate in each record's message, CheckForProblem prints the scaled PTS and
 * its change since the same device's previous PTS. It reports "PROBLEM" for that frame when the
 * change is 250 to 255 and the frame holds as many distinct devices as all earlier checked frames.
 * The per-device PTS map and the device set persist across frames, so frames must be processed in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;

namespace StreamTools
{
    class ProsilicaFixOperation : OperationBase, IOperation
    {
        string _path;
        public ProsilicaFixOperation(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Last scaled PTS per device, kept across frames so a delta can span a frame boundary.
        /// </summary>
        Dictionary<string, long> _lastPts = new Dictionary<string, long>();
        List<string> _previousFrameContents = new List<string>();

        /// <summary>
        /// Grows only after a frame is checked, so each check compares against devices from earlier
        /// frames.
        /// </summary>
        HashSet<string> _devices = new HashSet<string>();
        public void Execute()
        {
            var frames = GetFrames(_path);

            // Frames before index 1800 are skipped and add nothing to the PTS map or device set.
            for (int i = 1800; i < frames.Count; i++)
            {
                var frame = frames[i];
                Console.WriteLine("Frame {2} {0} ({1} entries)", frame.Stamp.TimeOfDay, frame.Count, i);

                var frameContents = frame.GroupBy(x => x.Device).Select(x => x.Key).ToList();
                CheckForProblem(i, frame, frameContents);

                _previousFrameContents = frameContents;

                foreach (var content in frameContents)
                {
                    _devices.Add(content);
                }
            }
        }

        private void CheckForProblem(int frameId, OperationFrame frame, List<string> frameContents)
        {
            foreach (var record in frame)
            {
                var message = ((ProtobufIndexEntry) record).Message;
                foreach (var data in message.Data)
                {
                    var ptscoordinates = data.Coordinates.OfType<Telviren.SDK.Interfaces.Messages.Coordinates.IPtsTimeCoordinate>();
                    foreach (var pts in ptscoordinates)
                    {
                        // The cast applies to Stamp before the integer division, so 25,312,345
                        // becomes 253.
                        var ptsInt = (long) pts.Stamp/100000;

                        // A device's first PTS gets delta 0, so it can never be reported.
                        var delta = 0L;
                        long lastPts;
                        if (_lastPts.TryGetValue(record.Device, out lastPts))
                        {
                            delta = ptsInt - lastPts;
                        }

                        Console.WriteLine("\t\tPTS: {0} (delta = {1})", ptsInt, delta);
                        // On the first checked frame the device set is empty, so its count is 0
                        // and cannot equal the frame's device count.
                        if (delta >= 250 &&
                            delta <= 255 && _devices.Count == frameContents.Count)
                        {
                            Console.WriteLine("PROBLEM AT {0}", frameId);
                        }

                        _lastPts[record.Device] = ptsInt;
                    }
                }
            }
        }
    }

    class ProsilicaFixOperationFactory : IOperationFactory
    {

        public string Name
        {
            get
            {
                return "ProsilicaFix";
            }
        }

        public IOperation Create(string[] arguments)
        {
            // The recording path is read from the second argument.
            return new ProsilicaFixOperation(arguments[1]);
        }
    }
}
