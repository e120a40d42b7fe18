// Stand-in for the cloud time services: answers every GET on loopback with the current UTC time as CloudTimeManager reads it.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TimeServer
{
    public class CloudTimeServer
    {
        private readonly TcpListener listener;
        private int requests;

        private CloudTimeServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Answers on the given loopback port, or on a free one for 0.</summary>
        public static CloudTimeServer Start(int port = 0) => new CloudTimeServer(port);

        public string Url => $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";

        /// <summary>Requests received so far.</summary>
        public int Requests => Volatile.Read(ref requests);

        /// <summary>While set, it answers as a service gone away: an error naming its address.</summary>
        public bool Down { get; set; }

        /// <summary>While set, it answers with this body instead of the time.</summary>
        public string Body { get; set; }

        public static void Main(string[] args)
        {
            var server = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("Cloud time stand-in answering on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Serve()
        {
            while (true)
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    Interlocked.Increment(ref requests);
                    var body = Body ?? "{\"datetime\":\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) + "\"}";
                    var status = Down ? "503 Unavailable, see " + Url + "?status=down" : "200 OK";
                    var answer = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: application/json\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}");
                    stream.Write(answer, 0, answer.Length);
                }
        }
    }
}
