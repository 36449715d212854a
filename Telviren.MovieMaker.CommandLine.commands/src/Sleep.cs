/*
 * Implements --sleep, pausing the command sequence for a given number of milliseconds. Create
 * parses the value after each -s or --sleep, and Execute, for a set timeout, logs, marks a job
 * begun and ends it after the delay.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telviren.Interfaces;

namespace Telviren.MovieMaker.CommandLine.commands
{
    public class Sleep : ICommandLineExec
    {
        private async Task CallSleep(int msec, ICommandLine cl)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(msec));
            // Pairs with the JobBegin in Execute, closing the job once the delay has elapsed.
            cl.JobEnd();
        }

        public string Name { get { return "Sleep"; } }

        /// <summary>
        /// -1 marks an unset timeout, which makes Execute do nothing.
        /// </summary>
        private int _timeout = -1, _index = -1;

        public Sleep()
        {
        }

        public Sleep(int timeout, int index)
        {
            this._timeout = timeout;
            this._index = index;
        }
        public int index { get { return _index; } }

        public async Task Execute(ICommandLine cl)
        {
            // Any negative value is skipped, so Task.Delay never receives one; 0 still logs and
            // begins and ends a job.
            if (_timeout > -1)
            {
                string s = "Seeping (msec)" + _timeout.ToString();
                cl.WriteLog(Name, new Dictionary<string, string>() { { DateTime.Now.ToString(), s } });
                cl.SetStatusMessage(s);
                cl.JobBegin();
                await CallSleep(_timeout, cl);
            }
        }

        public string info()
        {
            return "--sleep msec\n" +
                   "    let's the system sleep for msec. \n";
        }

        public IEnumerable<ICommandLineExec> Create(string[] args)
        {
            List<ICommandLineExec> r = new List<ICommandLineExec>();
            for (int i = 0; i != args.Length; i++)
            {
                string s = args[i];
                if (s.Equals("-s") || s.Equals("--sleep"))
                {
                    try
                    {
                        int ts = 0;
                        // A non-numeric value adds nothing; a switch with no following argument
                        // throws, and the exception is printed.
                        if (Int32.TryParse(args[i + 1], out ts))
                        {
                            r.Add(new Sleep(ts, i));
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
            }
            return r;
        }
    }
}
