/*
 * Collects stream entries for video files found in the builder's search path. Create walks each
 * directory and calls Search, which picks files ending in .avi, .mpg or .mp4 and passes each one
 * through Converter.Convert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telviren.Interfaces;
using System.IO;
using System.Windows.Forms;

namespace Telviren.MovieMaker.Streams.ThirdPartyCodecs
{

    public static class Converter
    {
        internal static IStreamInfo Convert(FileInfo f)
        {
            return null;
        }
    }

    public class ThirdParyCodecImportFactory : IStreamInfoFactory
    {
        
        /// <summary>
        /// Results are appended in search-path order, so a directory listed twice contributes its
        /// files twice.
        /// </summary>
        public IEnumerable<IStreamInfo> Create(IApplication app, IStreamInfoBuilder builder)
        {
            var l = new List<IStreamInfo>();
            
            foreach(DirectoryInfo d in builder.SearchPath)
            {
                l.AddRange(Search(d,app));
            }
            return l;
        }
        private IEnumerable<IStreamInfo> Search(DirectoryInfo path, IApplication app)
        {
            var l = new List<IStreamInfo>();
            // Directory.GetFiles with "*.*" lists only the top level of the directory, not its
            // subfolders. EndsWith is case-sensitive here, so "clip.avi" matches but "clip.AVI" is
            // skipped.
            var videoFiles = from q in Directory.GetFiles(path.FullName, "*.*")
                             where (q.EndsWith(".avi")||q.EndsWith(".mpg")||q.EndsWith(".mp4"))
                             select q;
            foreach (string t in videoFiles)
            {
                l.Add(Converter.Convert(new FileInfo(t)));
            }
            return l;
        }
        public IEnumerable<IStreamInfo> New(Type type, System.IO.FileInfo location, IApplication app, IStreamInfoBuilder builder)
        {
            return new List<IStreamInfo>();
        }

        public IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            return new List<ToolStripItem>();
        }


        public bool IsToolStripItemEnabledForStream(ToolStripItem item, IStreamInfo selectedStream)
        {
            return false;
        }
    }
  

}
