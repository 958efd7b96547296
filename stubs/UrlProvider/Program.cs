// Stand-in for the backend URL provider server that the VegasUrlProviderUrl preference names. An
// HTTPS server on 127.0.0.1 that answers GET /?detail=KEY&... with {"link": "..."} for a KEY found
// in its links file, and with {} for an unknown key.
// Usage: UrlProvider.exe PORT [LINKS_FILE]; it serves localhost.pfx from make-cert.sh.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;

namespace UrlProvider
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var certificate = new X509Certificate2(Path.Combine(dir, "localhost.pfx"), "");
            Dictionary<string, string> links = File.ReadAllLines(args.Length > 1 ? args[1] : Path.Combine(dir, "links.txt"))
                .Select(line => line.Trim().Split(new[] { ' ' }, 2))
                .Where(parts => parts.Length == 2)
                .ToDictionary(parts => parts[0], parts => parts[1].Trim());

            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("URL provider listening on https://localhost:{0}/", args[0]);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Serve(client.GetStream(), certificate, links);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.Message);
                    }
                }
            }
        }

        private static void Serve(Stream stream, X509Certificate2 certificate, Dictionary<string, string> links)
        {
            using (var ssl = new SslStream(stream))
            {
                ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                var reader = new StreamReader(ssl, Encoding.ASCII);
                // "GET /?detail=KEY&... HTTP/1.1", then headers up to an empty line
                string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }

                string status = "200 OK";
                var answer = new Dictionary<string, string>();
                if (requestLine.Length < 2 || requestLine[0] != "GET")
                {
                    status = "400 Bad Request";
                }
                else
                {
                    int query = requestLine[1].IndexOf('?');
                    string detail = query < 0 ? null : requestLine[1].Substring(query + 1).Split('&')
                        .Where(p => p.StartsWith("detail=")).Select(p => Uri.UnescapeDataString(p.Substring(7))).FirstOrDefault();
                    if (detail != null && links.TryGetValue(detail, out string link))
                        answer["link"] = link;
                }

                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                byte[] head = Encoding.ASCII.GetBytes(string.Format(
                    "HTTP/1.1 {0}\r\nContent-Type: application/json\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", status, body.Length));
                ssl.Write(head, 0, head.Length);
                ssl.Write(body, 0, body.Length);
                ssl.Flush();
                // The client closes first, so the port is left free for a next server at once.
                ssl.ReadTimeout = 5000;
                while (ssl.Read(head, 0, head.Length) > 0)
                {
                }
            }
        }
    }
}
