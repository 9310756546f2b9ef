// Stand-in for the promotion web server that the win screen sends the player's email address to.
// It listens on 127.0.0.1 and takes requests sent to it directly or as an HTTP proxy (the engine
// stand-in's WWW sends through it when WWW_PROXY points here). For each request with an `email`
// query parameter it prints the address, appends it to a file and answers 200.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PromoServer
{
    public class Server
    {
        readonly TcpListener listener;
        readonly string file;
        readonly TextWriter log;

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public Server(int port, string file, TextWriter log)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.file = file;
            this.log = log;
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Accept()
        {
            try {
                while (true) {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Handle(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) {
                // The listener was stopped.
            }
        }

        void Handle(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream()) {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine();
                // The headers end at the first empty line; a GET has no body.
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                string email = requestLine == null ? null : EmailOf(requestLine);
                if (email != null) {
                    lock (this) {
                        log.WriteLine("promo: received " + email);
                        log.Flush();
                        File.AppendAllText(file, email + Environment.NewLine);
                    }
                }
                string body = email != null ? "OK" : "No email";
                string status = email != null ? "200 OK" : "400 Bad Request";
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                stream.Write(answer, 0, answer.Length);
            }
        }

        /// <summary>
        /// The email parameter of "GET target HTTP/1.1", where target is a path or, through a proxy,
        /// a whole URL.
        /// </summary>
        public static string EmailOf(string requestLine)
        {
            string[] parts = requestLine.Split(' ');
            if (parts.Length < 2 || parts[0] != "GET") return null;
            int q = parts[1].IndexOf('?');
            if (q < 0) return null;
            foreach (string pair in parts[1].Substring(q + 1).Split('&')) {
                int eq = pair.IndexOf('=');
                if (eq > 0 && pair.Substring(0, eq) == "email") {
                    return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            }
            return null;
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8123;
            string file = args.Length > 1 ? args[1] : "promo-emails.txt";
            var server = new Server(port, file, Console.Out);
            server.Start();
            Console.WriteLine("promo: listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
