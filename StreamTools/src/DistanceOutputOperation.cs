/*
 * Computes the distance between each pair of consecutive frames of a recording and writes them to
 * a text file as a bracketed list assigned to "distance". The factory takes the recording
 * directory from arguments[1] and the output file from arguments[2]. Execute loads the Recording,
 * collects all distances, and then writes the file.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Data;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using System.IO;
using Telviren.SDK.Math.Gis;
using Telviren.SDK.Data.Entities;

namespace StreamTools {
    class DistanceOutputOperationFactory : IOperationFactory {

        public string Name {
            get { return "distances"; }
        }

        public IOperation Create(string[] arguments) {
            if (arguments.Length < 3) {
                Console.WriteLine("Usage: {0} <directory> <outfile>", arguments[0]);
                return null;
            }

            return new DistanceOutput(arguments[1], arguments[2]);
        }
    }

    class DistanceOutput : OperationBase, IOperation {
        private string _path;
        private string _outfile;
        public DistanceOutput(string path, string outfile) {
            _path = path;
            _outfile = outfile;
        }

        public void Execute() {
            var recording = new Recording(_path);
            FrameList f = recording.Frames;

            List<double> distances = new List<double>();
            // Starting at 1 pairs each frame with its predecessor, so n frames give n-1 values,
            // and zero or one frame writes "distance = [];".
            for (int i = 1; i < f.Count; ++i) {
                Frame prev = f[i - 1];
                Frame curr = f[i];

                distances.Add(CalculationsDistance.Distance(prev.Latitude, prev.Longitude, curr.Latitude, curr.Longitude));
            }

            try {
                StreamWriter writer = new StreamWriter(_outfile);
                writer.Write("distance = [");
                foreach (var d in distances) {
                    // Every value is followed by a space, so distances 3 and 4.5 give "distance =
                    // [3 4.5 ];".
                    writer.Write(d + " ");
                }

                writer.Write("];");
                writer.Close();
                writer.Dispose();
            } catch (Exception e) {
                Console.WriteLine(e);
            }
        }
    }
}
