// Replacement for the push client's registration backend, a server that can't be had here: a
// small HTTP server on a loopback port. The program reaches it through a proxy setting for this
// machine (its own address stays as it is). Each "function=Register" request's client id, app id
// and push link are recorded, and the answer is the client id stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Torrerio.Stubs
{
    public sealed class Registration
    {
        public string ClientId { get; set; }
        public string AppId { get; set; }
        public string PushUrl { get; set; }
    }

    public sealed class RegistrationService : IDisposable
    {
        private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<Registration> m_registrations = new List<Registration>();

        public RegistrationService()
        {
            m_listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// The address to give the program as its web proxy.
        /// </summary>
        public Uri ProxyAddress
        {
            get { return new Uri("http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port + "/"); }
        }

        public Registration[] Registrations
        {
            get
            {
                lock (m_registrations)
                {
                    return m_registrations.ToArray();
                }
            }
        }

        private async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await m_listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                using (var stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.ASCII))
                {
                    // "GET http://host/path?query HTTP/1.1", then headers up to a blank line.
                    string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    string body = requestLine.Length > 1 ? Register(new Uri(requestLine[1], UriKind.RelativeOrAbsolute)) : null;
                    string status = body == null ? "404 Not Found" : "200 OK";
                    byte[] content = Encoding.UTF8.GetBytes(body ?? string.Empty);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(content, 0, content.Length);
                }
            }
        }

        /// <summary>
        /// Records a registration and answers its client id; null for any other request.
        /// </summary>
        private string Register(Uri request)
        {
            var query = new Dictionary<string, string>();
            string text = request.IsAbsoluteUri ? request.Query : request.OriginalString;
            foreach (string pair in text.Substring(text.IndexOf('?') + 1).Split('&'))
            {
                int split = pair.IndexOf('=');
                if (split > 0)
                {
                    query[pair.Substring(0, split)] = Uri.UnescapeDataString(pair.Substring(split + 1));
                }
            }
            string function;
            if (!query.TryGetValue("function", out function) || function != "Register")
            {
                return null;
            }
            var registration = new Registration { ClientId = query.GetValueOrDefault("clientId"), AppId = query.GetValueOrDefault("appId"), PushUrl = query.GetValueOrDefault("pushUrl") };
            lock (m_registrations)
            {
                m_registrations.Add(registration);
            }
            return registration.ClientId;
        }

        public void Dispose()
        {
            m_listener.Stop();
        }
    }
}
