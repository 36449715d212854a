using System;
using System.Collections.Generic;
using System.IO;

namespace Telviren.SDK.Data.IO.Met
{
    public class Met
    {
        private readonly StringBuffer _buffer;

        private List<Profiel> _profielList = new List<Profiel>();

        public List<Profiel> ProfielList
        {
            get { return _profielList; }
        }

        /// <summary>
        /// Only files whose first VERSIE node holds "1.0" are parsed. Any exception is written to
        /// the console and passed on, so a file that cannot be read is not taken as read.
        /// </summary>
        public Met(FileInfo f)
        {
            try
            {
                _buffer = new StringBuffer(f);
                if (_buffer.SetFirstOf("<") &&
                    _buffer.NextNode("VERSIE") && _buffer.NodeValue().Equals("1.0"))
                {
                    _buffer.RemoveNode();
                    Version1.Read(_buffer, _profielList);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
