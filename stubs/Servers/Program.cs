// Starts the stand-in servers from the command line: --port N --cert PATH [--data DIR].
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace StandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            string cert = null, data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--cert") cert = args[i + 1];
                else if (args[i] == "--data") data = args[i + 1];
            }
            if (port <= 0 || cert == null)
            {
                Console.Error.WriteLine("usage: Servers --port N --cert PATH [--data DIR]");
                return 2;
            }
            using StandInServers servers = StandInServers.Start(port, cert, data);
            Console.WriteLine("[servers] http://127.0.0.1:" + port + " (/api, /auth, /graphql, /axies, /uploads, /webhook), amqps://127.0.0.1:" + (port + 1) + ", certificate " + cert);
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
            // Ends when standard input closes, unless it is /dev/null (started in the background).
            if (new FileInfo("/proc/self/fd/0").LinkTarget != "/dev/null")
                new Thread(() => { Console.In.ReadToEnd(); done.Set(); }) { IsBackground = true }.Start();
            done.Wait();
            return 0;
        }
    }
}
