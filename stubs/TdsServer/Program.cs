// Stand-in for SQL Server that hands every command to MariaDB (a test/dev stand-in, not a real server).
// Usage: TdsServer [--host 127.0.0.1] [--port 1433] [--mariadb-host 127.0.0.1] [--mariadb-port 3306]
using System;
using System.Threading;

namespace TdsServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string host = "127.0.0.1", mariaDbHost = "127.0.0.1";
            int port = 1433, mariaDbPort = 3306;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--host": host = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--mariadb-host": mariaDbHost = args[i + 1]; break;
                    case "--mariadb-port": mariaDbPort = int.Parse(args[i + 1]); break;
                    default:
                        Console.Error.WriteLine($"Unknown option {args[i]}. Options: --host, --port, --mariadb-host, --mariadb-port.");
                        return 2;
                }
            }
            var server = new Server(host, port, mariaDbHost, mariaDbPort);
            server.Start();
            Console.WriteLine($"TdsServer listening on {host}:{server.Port}, handing commands to MariaDB at {mariaDbHost}:{mariaDbPort}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
