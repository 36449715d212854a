/*
 * Finds the devices of a recording by scanning the top level of its folder once, in the
 * constructor. Files are grouped by name without extension, and a name counts as a device only
 * when its group holds both an .idx and a .dat file. Extensions are compared in lower case, so
 * cam.IDX with cam.dat qualifies, while the names themselves must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using System.IO;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal class ProtobufRecordingInfo
    {
        private readonly IRecordingInfo _recordingInfo;
        private IEnumerable<string> _devices;


        public IEnumerable<string> Devices
        {
            get { return _devices; }
        }

        internal ProtobufRecordingInfo(IRecordingInfo recordingInfo)
        {
            _recordingInfo = recordingInfo;
            _devices = GetDevices(recordingInfo.Path);
        }

        private IEnumerable<string> GetDevices(string path)
        {
            var result = new List<string>();

            foreach (var files in Directory.GetFiles(path).GroupBy(x => Path.GetFileNameWithoutExtension(x)))
            {
                var extensions = files.Select(x => Path.GetExtension(x).ToLower());
                if (extensions.Contains(".idx") && extensions.Contains(".dat"))
                {
                    result.Add(files.Key);
                }
            }

            return result;
        }
    }
}
