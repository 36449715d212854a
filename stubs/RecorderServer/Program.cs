// Stand-in recorder server (the recorder commands cameras and sensors on another machine): the
// start. Usage: RecorderServer.exe PORT [FOLDER]
using System;
using System.IO;
using System.Threading;

namespace Telviren.Stubs.RecorderServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 1 || port > 65528)
            {
                Console.Error.WriteLine("Usage: RecorderServer.exe PORT [FOLDER]");
                Console.Error.WriteLine("  Commands on tcp://127.0.0.1:PORT, events on PORT+1, live streams on PORT+2 to PORT+6;");
                Console.Error.WriteLine("  the recorder's disk is FOLDER (default: ./recordings).");
                return 2;
            }
            var folder = Path.GetFullPath(args.Length > 1 ? args[1] : "recordings");

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new RecorderServer(port, folder))
            {
                server.Start();
                Console.WriteLine("Recorder stand-in on tcp://127.0.0.1:{0} (events {1}), disk {2}; Ctrl+C stops it.", port, port + 1, folder);
                stop.WaitOne();
            }
            return 0;
        }
    }
}
