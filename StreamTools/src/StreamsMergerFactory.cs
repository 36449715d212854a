/*
 * Builds the Merge operation and finds one index file per recording directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IO = System.IO;

namespace StreamTools
{
    internal class StreamsMergerFactory : IOperationFactory
    {
        public string Name { get { return "Merge"; } }

        public IOperation Create(string[] args)
        {
            // Arguments at indices 1 to 3 hold stream name, input parent directory and output
            // directory.
            if (args.Length < 4)
            {
                Console.WriteLine("Usage: Merge <stream name> <input directory> <output directory>");
                return null;
            }

            var op = new StreamsMerger();
            op.StreamName = args[1];
            op.Input.AddRange(GetInputFiles(args[1], args[2]));
            op.Output = args[3];
            return op;
        }

        /// <summary>
        /// Searches only the immediate subdirectories of parentDir, taking the first file named
        /// "&lt;stream&gt;.idx" in each, case-insensitively; a missing parent yields no files.
        /// </summary>
        private static IEnumerable<string> GetInputFiles(string streamName, string parentDir)
        {
            var searchPattern = streamName + ".idx";
            var parentInfo = new IO.DirectoryInfo(parentDir);
            if (!parentInfo.Exists)
            {
                yield break;
            }

            foreach (var directory in parentInfo.GetDirectories())
            {
                var file = directory.GetFiles().FirstOrDefault(x => x.Name.Equals(searchPattern, StringComparison.OrdinalIgnoreCase));
                if (file == null)
                {
                    continue;
                }
                yield return file.FullName;
            }
        }
    }
}
