using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telviren.Interfaces;
using Telviren.Interfaces.Events;
using Telviren.MovieMaker.CommandLine.commands;

namespace Telviren.MovieMaker.CommandLine
{
    /// <summary>
    /// Runs the commands given on MovieMaker's command line (--open, --import, --log, --sleep), in
    /// the order of their switches, each after the job of the one before has ended. A job that
    /// opens or imports recordings ends when the program is ready again.
    /// </summary>
    public class CommandLine : ICommandLine
    {
        private readonly IMainForm _mainForm;
        private readonly IApplication _application;
        private readonly Form _form;
        private readonly List<Logging> _logs = new List<Logging>();
        private readonly SemaphoreSlim _jobEnded = new SemaphoreSlim(0);
        private int _jobs;

        public CommandLine(IMainForm mainForm, IApplication application, Form form)
        {
            _mainForm = mainForm;
            _application = application;
            _form = form;
            _application.ProgramStateChanged += (sender, args) =>
            {
                if (args.State == ProgramState.READY)
                {
                    JobEnd();
                }
            };
        }

        public List<IImportMethod> ImportMethods
        {
            get { return _application.ImportMethods; }
        }

        public IEnumerable<ICommandLineExec> AvailableCommands()
        {
            return new ICommandLineExec[] { new Open(), new Importer(this), new Logging(), new Sleep() };
        }

        /// <summary>
        /// Runs the commands of the program's command line once the window is shown.
        /// </summary>
        public void Execute()
        {
            var commands = Commands(Environment.GetCommandLineArgs());
            if (commands.Count > 0)
            {
                _form.Shown += (sender, e) => Task.Run(() => Run(commands));
            }
        }

        /// <summary>
        /// The commands that the arguments name, in the order of their switches.
        /// </summary>
        public List<ICommandLineExec> Commands(string[] args)
        {
            var commands = AvailableCommands().SelectMany(x => x.Create(args)).OrderBy(x => x.index).ToList();
            _logs.Clear();
            _logs.AddRange(commands.OfType<Logging>());
            return commands;
        }

        /// <summary>
        /// Runs the commands one after the other; each waits for the job that the one before began.
        /// </summary>
        public async Task Run(IEnumerable<ICommandLineExec> commands)
        {
            foreach (var command in commands)
            {
                await command.Execute(this);
                while (Volatile.Read(ref _jobs) > 0)
                {
                    await _jobEnded.WaitAsync();
                }
            }
            SetStatusMessage("Ready.");
        }

        public void OpenRecording(DirectoryInfo d)
        {
            _mainForm.OpenRecording(d);
        }

        public void Export(ref IExportMethodContext context)
        {
            _mainForm.initExport(false);
            _mainForm.startExport(ref context);
        }

        public void RunImportMethod(IImportMethod method)
        {
            _application.RunImportMethod(method);
        }

        public void WriteLog(string info)
        {
            foreach (var log in _logs)
            {
                log.WriteLog(info);
            }
        }

        public void WriteLog(string name, Dictionary<string, string> log)
        {
            if (log != null)
            {
                WriteLog(name + Environment.NewLine + string.Join(Environment.NewLine, log.Select(x => "  " + x.Key + " : " + x.Value)));
            }
        }

        public void JobBegin()
        {
            Interlocked.Increment(ref _jobs);
        }

        public void JobEnd()
        {
            if (Interlocked.CompareExchange(ref _jobs, 0, 0) > 0)
            {
                Interlocked.Decrement(ref _jobs);
                _jobEnded.Release();
            }
        }

        public void SetStatusMessage(string s)
        {
            _mainForm.SetSatusMessage(s);
        }

        public void Quit()
        {
            _mainForm.Exit();
        }
    }
}
