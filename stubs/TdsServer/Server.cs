// Stand-in for SQL Server that hands every command to MariaDB (a test/dev stand-in, not a real server).
// This file: the TCP listener; every client gets a Session on its own background thread.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TdsServer
{
    public class Server
    {
        readonly string host, mariaDbHost;
        readonly int port, mariaDbPort;
        readonly List<Session> sessions = new List<Session>();
        TcpListener listener;
        int nextSpid = 51;

        public Server(string host, int port, string mariaDbHost, int mariaDbPort)
        {
            this.host = host;
            this.port = port;
            this.mariaDbHost = mariaDbHost;
            this.mariaDbPort = mariaDbPort;
        }

        /// <summary>The bound port (the chosen one when the constructor got port 0).</summary>
        public int Port { get; private set; }

        public void Start()
        {
            var address = IPAddress.TryParse(host, out var ip) ? ip : Dns.GetHostAddresses(host).First();
            listener = new TcpListener(address, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "TdsServer accept" }.Start();
        }

        public void Stop()
        {
            listener?.Stop();
            lock (sessions)
            {
                foreach (var s in sessions) s.Close();
                sessions.Clear();
            }
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }                             // Stop() closed the listener
                catch (System.ObjectDisposedException) { return; }
                client.NoDelay = true;
                var session = new Session(client, mariaDbHost, mariaDbPort, Interlocked.Increment(ref nextSpid));
                lock (sessions) sessions.Add(session);
                new Thread(() =>
                {
                    session.Run();
                    lock (sessions) sessions.Remove(session);
                }) { IsBackground = true, Name = "TdsServer session" }.Start();
            }
        }
    }
}
