/*
 * Appends log text to files named by --log switches, optionally prefixed by an id from a following
 * --log-id. Create makes one Logging per --log and applies each --log-id to the Logging created
 * just before it; Execute does nothing, and output goes through WriteLog.
 */
using Telviren.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Telviren.MovieMaker.CommandLine.commands
{
    public class Logging : Telviren.Interfaces.ICommandLineExec
    {
        private FileInfo _file; 

        public Logging()
        {
            index = -1;
        }

        public string Name { get { return "Logging"; } }

        public Logging(FileInfo f, int idx)
        {
            _file = f;
            index = idx;

            // Creates an empty file so the existence check in WriteLog passes; if the file is
            // missing at write time, the message is skipped.
            if (!_file.Exists) _file.Create().Dispose();
        }

        public int index
        {
            get;
            set;
        }
        /// <summary>
        /// Optional prefix written before each log message
        /// </summary>
        public string Id
        {
            get;set;
        }
        /// <summary>
        /// Static, so writes from every Logging instance are serialized, including ones pointing at
        /// the same file.
        /// </summary>
        private static object thisLock = new object();

        public void WriteLog(string msg)
        {
            lock (thisLock)
            {
                try
                {
                // A fresh FileInfo is used because the stored one may hold a cached Exists value.
                FileInfo info = new FileInfo(_file.FullName);
                if (info.Exists)
                {
                    using (StreamWriter stream = new StreamWriter(_file.FullName, append: true))
                    {
                        // With Id "A" and msg "m" this writes the line "Id : A" followed by the
                        // line "m".
                        stream.WriteLine(this.Id == null ? msg : "Id : " + Id + Environment.NewLine + msg);
                        stream.Flush();
                    }
                }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }
        public async Task Execute(ICommandLine cl) {

        }

        public IEnumerable<ICommandLineExec> Create(string[] args)
        {
            List<ICommandLineExec> r = new List<ICommandLineExec>();
            for (int i = 0; i != args.Length; i++)
            {
                string s = args[i];
                if (s.Equals("--log"))
                {
                    try
                    {
                        r.Add(new Logging(new FileInfo(args[i + 1]), i));
                    }
                    catch (Exception)
                    {

                    }
                }
                // Applies to the last created Logging; with none yet or no following argument, the
                // exception is ignored.
                if (s.Equals("--log-id"))
                {
                    try
                    {
                        string id = args[i + 1];
                        Logging l = (Logging)r.Last();
                        l.Id = id;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return r;
        }

        public string info()
        {
            return "--log file\n" +
                   "    Writes logging information to the specific file. (can be more than one)\n"+
                   "    --log-id :name/number can be used to prefix log messages. Should be placed behind the logfile url." +
                   "\n";
                
        }
    }
}
