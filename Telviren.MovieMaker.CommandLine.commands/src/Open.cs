/*
 * Opens a recording directory in the host, either one named directly by --open or the one a linked
 * Importer reports after its import. Create handles only --open; the importer-linked form is built
 * by Importer.Create for --import-open. Execute for the linked form must run after that Importer
 * has finished, since it reads the Importer's Result.
 */
using Telviren.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
/*
 
            Telviren.MovieMaker.CommandLine.exe --open e:\telviren\recording_2015-03-20_150912
*/
namespace Telviren.MovieMaker.CommandLine.commands
{
    public class Open : Telviren.Interfaces.ICommandLineExec
    {
        DirectoryInfo _dir;
        Importer _imp;

        /// <summary>
        /// Linked form: the directory is resolved from the importer's Result when Execute runs.
        /// </summary>
        public Open(Importer imp, int index)
        {
            this._imp = imp;
            this._index = index;
        }

        public string Name { get { return "Open"; } }

        public Open()
        {
        }

        public Open(DirectoryInfo info, int index)
        {
            this._dir = info;
            this._index = index;
        }

        private int _index = -1;
        public int index { get { return _index; } }

        private async Task OpenRecordingTask(ICommandLine cl, DirectoryInfo f)
        {
            // Waits two seconds on a worker thread before asking the host to open the directory.
            await Task.Run(() =>
            {
                System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(2)).Wait();
                cl.OpenRecording(f);
            });
        }

        public string info()
        {
            return "--open directory\n" +
                   "    Opens a telviren recording. \n";
        }

        public async Task Execute(ICommandLine cl)
        {
            if (this._dir != null)
            {
                string s = "Opening Recording " + _dir.FullName;
                cl.WriteLog(Name, new Dictionary<string, string>() { { DateTime.Now.ToString(), s } });
                cl.SetStatusMessage(s);
                cl.JobBegin();
                await OpenRecordingTask(cl, _dir);
            }
            else
            {
                // Needs both result keys; the directory is their Path.Combine, so parent D:\rec
                // and name r1 give D:\rec\r1, and it is opened only if it exists, without log,
                // status message or JobBegin.
                if (_imp != null && _imp.Result != null
                    && _imp.Result.ContainsKey(ICommandLineImportMethodConstants.PARENT_DIRECTORY)
                    && _imp.Result.ContainsKey(ICommandLineImportMethodConstants.RECORDING_NAME))
                {
                    // Stores the resolved directory, so a later Execute call takes the direct
                    // branch.
                    this._dir = new DirectoryInfo(Path.Combine(_imp.Result[ICommandLineImportMethodConstants.PARENT_DIRECTORY],
                                                                 _imp.Result[ICommandLineImportMethodConstants.RECORDING_NAME]));
                    if (_dir.Exists)
                    {
                        await OpenRecordingTask(cl, _dir);
                    }
                }
            }
        }

        public IEnumerable<ICommandLineExec> Create(string[] args)
        {
            List<ICommandLineExec> r = new List<ICommandLineExec>();
            for (int i = 0; i != args.Length; i++)
            {
                string s = args[i];
                if (s.Equals("-o") || s.Equals("--open"))
                {
                    try
                    {
                        // If no argument follows or DirectoryInfo rejects it, the exception is
                        // swallowed and no command is added.
                        r.Add(new Open(new DirectoryInfo(args[i + 1]), i));
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return r;
        }
    }
}
