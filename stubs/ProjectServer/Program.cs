// Stand-in project server: the start. Usage: ProjectServer.exe [PORT] [FOLDER]
using System;
using System.IO;
using System.Threading;

namespace Telviren.Stubs.ProjectServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8642;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("Usage: ProjectServer.exe [PORT] [FOLDER]");
                Console.Error.WriteLine("  Answers on http://127.0.0.1:PORT/ (default 8642); the project is FOLDER (default: ./projects).");
                return 2;
            }
            var folder = Path.GetFullPath(args.Length > 1 ? args[1] : "projects");

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new ProjectServer(port, folder))
            {
                server.Start();
                Console.WriteLine("Project server stand-in on http://127.0.0.1:{0}/, project {1}; Ctrl+C stops it.", port, folder);
                stop.WaitOne();
            }
            return 0;
        }
    }
}
