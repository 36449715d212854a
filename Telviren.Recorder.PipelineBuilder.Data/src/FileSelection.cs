/*
 * Pairs a selected file with a wildcard filter, and converts to and from a single string that
 * holds either a pattern or an existing file path.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    [TypeConverter(typeof(FileSelectionTypeConverter))]
    public class FileSelection
    {
        public virtual string File { get; set; }
        public virtual string Filter { get; set; }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(File))
                return "undefined";
            return File;
        }

        public static FileSelection DeserializeFromString(string serialized)
        {
            var ret = new FileSelection();
            // Any string containing a star becomes the filter; any other string becomes File only
            // if that file exists, and otherwise both stay null.
            if (serialized.Contains("*"))
                ret.Filter = serialized;
            else if (new FileInfo(serialized).Exists)
                ret.File = serialized;

            return ret;
        }

        public static string SerializeToString(FileSelection fileSelection)
        {
            return fileSelection.File;
        }
    }
}
