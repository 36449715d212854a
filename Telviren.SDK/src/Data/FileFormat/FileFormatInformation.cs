/*
 * Classifies a recording's storage layout by inspecting the file system on every property read,
 * with no caching. A file-based recording can only be reported as pgr, decided by its extension. A
 * directory-based one is tested for paired idx/dat files, an index.hrs file, or a frames.xml file
 * with JPEG images.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
    public class FileFormatInformation
    {
        private const string IndexFileName = "index.hrs";

        private IRecordingInfo _recordingInfo;

        public FileFormatInformation(IRecordingInfo recordingInfo)
        {
            _recordingInfo = recordingInfo;
        }

        public bool IsProtobufRecording
        {
            get
            {
                if(_recordingInfo.isFile == true)
                {
                    return false;
                }
                // Only the top level of the directory is listed, so idx/dat pairs in subfolders
                // are not seen.
                string[] files = Directory.GetFiles(_recordingInfo.Path);
                // Grouping by name without extension pairs files such as cam1.idx and cam1.dat. A
                // lone a.idx beside b.dat yields false.
                IEnumerable<IGrouping<string, string>> groups = files.GroupBy(f => Path.GetFileNameWithoutExtension(f));

                foreach (var group in groups)
                {
                    // Extensions are lowercased before comparing, so .IDX and .Dat also match.
                    if (group.Any(x => Path.GetExtension(x).ToLower() == ".idx"))
                    {
                        if (group.Any(x => Path.GetExtension(x).ToLower() == ".dat"))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public bool IsPgrRecording
        {
            get
            {
                if (_recordingInfo.isFile && _recordingInfo.FileExtension.Equals(".pgr", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsLegacyRecording
        {
            get
            {
                if(_recordingInfo.isFile == true)
                {
                    return false;
                }
                string path = Path.Combine(_recordingInfo.Path, IndexFileName);
                // Legacy means index.hrs sits directly in the recording directory.
                return File.Exists(path);
            }
        }

        public bool IsImageDirectoryRecording
        {
            get
            {
                if (_recordingInfo.isFile == true)
                {
                    return false;
                }

                // This requires exactly one frames.xml at the top level plus at least one .jpg or
                // .jpeg anywhere in the subtree. Count() walks the whole subtree rather than
                // stopping at the first match.
                return ((Directory.GetFiles(_recordingInfo.Path, "frames.xml").Count() == 1) &&
                    ((Directory.EnumerateFiles(_recordingInfo.Path, "*.jpg", SearchOption.AllDirectories).Count() > 0) || 
                     (Directory.EnumerateFiles(_recordingInfo.Path, "*.jpeg", SearchOption.AllDirectories).Count() > 0)));
            }
        }
    }
}
