using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>An HttpListener on 127.0.0.1 answering every request with Reply(path, body), each on
    /// a pool thread.</summary>
    public class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// The system picks a free loopback port for a throwaway TcpListener and releases it.
        /// HttpListener then binds to that port.
        /// </summary>
        public readonly int Port = FreePort();
        public readonly List<string> Bodies = new List<string>();
        public Func<string, string, string> Reply = (path, body) => "";

        public TestServer()
        {
            listener.Prefixes.Add(Url(""));
            listener.Start();
            // A background thread, so a running server never keeps the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public TestServer(string reply) : this() { Reply = (path, body) => reply; }

        public string Url(string path) { return "http://127.0.0.1:" + Port + "/" + path; }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Serve()
        {
            try
            {
                // GetContext blocks until a request arrives. Once Dispose closes the listener it
                // throws, and the catch below ends the loop.
                while (true)
                    ThreadPool.QueueUserWorkItem(Answer, listener.GetContext());
            }
            catch (Exception) { }
        }

        private void Answer(object context)
        {
            var ctx = (HttpListenerContext)context;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                // Answers run on several pool threads at once, so every write to Bodies is locked.
                lock (Bodies) Bodies.Add(body);
                // Reply is read per request, so a test can change it between calls.
                byte[] reply = Encoding.UTF8.GetBytes(Reply(ctx.Request.Url.AbsolutePath, body));
                ctx.Response.ContentLength64 = reply.Length;
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        public void Dispose() { listener.Close(); }
    }
}
