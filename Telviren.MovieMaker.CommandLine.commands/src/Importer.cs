/*
 * Turns each --import switch into an Importer holding an import method's name and key/value
 * settings, and runs that method later. Create scans the argument array, making one Importer per
 * switch and linking an Open to the latest one on --import-open. Execute finds the named method,
 * lets it configure itself from the pairs, runs it on a worker thread and copies its Result and
 * Logging onto the Importer, where the linked Open reads them.
 */
using Telviren.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Telviren.MovieMaker.CommandLine.commands
{
    public class Importer : ICommandLineExec, ICommandLineLogging
    {
        private string _name;
        private Dictionary<string, string> _args;
        /// <summary>
        /// Set from the import method once the import task finishes; a linked Open reads
        /// PARENT_DIRECTORY and RECORDING_NAME from it.
        /// </summary>
        private Dictionary<string, string> _result;
        private Dictionary<string, string> _logging;
        private ICommandLine _cl;

        public Dictionary<string, string> Result
        {
            get { return this._result; }
            set { this._result = value; }
        }
        public Dictionary<string, string> Logging
        {
            get { return this._logging; }
            set { this._logging = value; }
        }

        public string Name { get { return "Importer"; } }

        /// <summary>
        /// Factory and help instance; info reads _cl, which the other constructor leaves unset.
        /// </summary>
        public Importer(ICommandLine cl)
        {
            this._cl = cl;
        }

        public Importer(int index, string name, Dictionary<string, string> args)
        {
            this._index = index;
            this._name = name;
            this._args = args;
        }
        private async Task ImporterTask(ICommandLine cl, IImportMethod m, Importer imp)
        {
            await Task.Run(() =>
            {
                // Waits two seconds, runs the import, then copies result and log only for methods
                // implementing ICommandLineImportMethod.
                System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(2)).Wait();
                cl.RunImportMethod(m);
                if (m is ICommandLineImportMethod)
                {
                    imp.Result = (m as ICommandLineImportMethod).Result();
                    imp.Logging = (m as ICommandLineImportMethod).Logging;
                    cl.WriteLog(imp.Name, imp.Logging);
                }
            });
        }
        public string info()
        {
            StringBuilder sb = new StringBuilder("--import\n  Name key_1 value_1 key_2 value_2 key_n value_n \n");
            foreach (ICommandLineImportMethod m in _cl.ImportMethods.OfType<ICommandLineImportMethod>())
            {
                sb.AppendLine("    " + m.Name + ": " + m.info());
            }
            sb.AppendLine("  --import-open : opens the imported recording (generates frames.xml)");
            sb.AppendLine("                  and should be placed behind the last key_n value_n. ");
            return sb.ToString();
        }

        private int _index = -1;
        public int index { get { return _index; } }


        public async Task Execute(ICommandLine cl)
        {
            List<IImportMethod> ims = cl.ImportMethods;
            // Exact, case-sensitive name match, first hit wins; nothing runs if none matches, the
            // method lacks the command-line interface, or ConfigureCommandLine returns false.
            var m = ims.FirstOrDefault(HasName);
            if (m != null && m is ICommandLineImportMethod)
            {
                ICommandLineImportMethod command = m as ICommandLineImportMethod;
                if (command.ConfigureCommandLine(this._args))
                {
                    cl.JobBegin();
                    cl.SetStatusMessage("importing " + this._name);
                    await ImporterTask(cl, m, this);                    
                }
            }
        }

        public IEnumerable<ICommandLineExec> Create(string[] args)
        {
            List<ICommandLineExec> r = new List<ICommandLineExec>();
            for (int i = 0; i != args.Length; i++)
            {
                string s = args[i];
                if (s.Equals("-i") || s.Equals("--import"))
                {
                    try
                    {
                        _index = i;
                        // Settings start after args[i + 1], which is the method name, and stop at
                        // the first token starting with '-', so a negative number given as a value
                        // also ends them.
                        int d = i + 2;
                        List<string> tokens = new List<string>();
                        for (; (d < args.Length && !args[d].StartsWith("-")); d++)
                        {
                            tokens.Add(args[d]);
                        }
                        // An odd count means a key without a value, so the import is dropped.
                        // Example: --import Foo a 1 b 2 gives pairs {a:1, b:2}; --import as the
                        // last argument leaves no tokens and args[i + 1] throws, which is caught
                        // and printed.
                        if (tokens.Count % 2 == 0)
                        {
                            Dictionary<string, string> pairs = new Dictionary<string, string>();
                            for (int c = 0; c != tokens.Count; c = c + 2)
                            {
                                // A repeated key makes Add throw, dropping this import through the
                                // catch.
                                pairs.Add(tokens[c], tokens[c + 1]);
                            }
                            r.Add(new Importer(i, args[i + 1], pairs));
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
                if (s.Equals("--import-open"))
                {
                    try
                    {
                        // the open command belongs to the last created Importer
                        Importer imp = (Importer)r.Last();
                        r.Add(new Open(imp, i));
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return r;
        }

        bool HasName(IImportMethod m) { return m.Name.Equals(this._name); }

    }
}
