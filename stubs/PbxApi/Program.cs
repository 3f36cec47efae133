// A stand-in for the PBX's JSON API, for tests and for trying the client; it is not the real server.
using System;
using System.Threading;

namespace PbxApi
{
    /// <summary>
    /// Runs the stand-in server on http://localhost:PORT/ (port from the first argument, 8080 by
    /// default) until the process is killed or Ctrl+C is pressed.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: PbxApi [port]");
                return 2;
            }

            using (var stop = new ManualResetEvent(false))
            using (var server = new PbxServer(port) { Log = Console.Out })
            {
                server.Start();
                Console.WriteLine("Serving " + server.Url + " (service list: " + server.Url + "services/)");
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                // No Console.ReadLine: the program may run without standard input.
                stop.WaitOne();
            }

            return 0;
        }
    }
}
