// Stand-in for the upload server that BreakpointTransmission.Client talks to; it is not the real
// server. It keeps each upload at <folder>/<identity>/<file name>, appends the body of every POST
// to it, and answers HEAD and POST with how many bytes it holds.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace UploadServer
{
    public class Server
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly string m_Folder;
        private Thread m_Thread;

        public Server(string prefix, string folder)
        {
            m_Listener.Prefixes.Add(prefix);
            m_Folder = folder;
        }

        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Listen) { IsBackground = true };
            m_Thread.Start();
        }

        public void Stop()
        {
            m_Listener.Close();
            m_Thread.Join();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Under Mono, a request sent on a kept-alive connection that the listener is closing
                // can be lost, so each request gets its own connection.
                context.Response.KeepAlive = false;
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            StringBuilder line = new StringBuilder(request.HttpMethod);
            foreach (string key in request.Headers.AllKeys)
            {
                if (key.StartsWith("x-", StringComparison.OrdinalIgnoreCase))
                {
                    line.AppendFormat(" {0}: {1}", key, request.Headers[key]);
                }
            }
            Console.WriteLine(line);

            string identity = HttpUtility.UrlDecode(request.Headers["x-file-identity"]);
            string name = HttpUtility.UrlDecode(request.Headers["x-file-name"]);
            string size = request.Headers["x-file-size"];
            FileInfo file = new FileInfo(Path.Combine(m_Folder, identity, name));
            if (request.HttpMethod == "POST")
            {
                file.Directory.Create();
                using (FileStream stream = file.Open(FileMode.Append, FileAccess.Write))
                {
                    request.InputStream.CopyTo(stream);
                }
                file.Refresh();
            }

            long position = file.Exists ? file.Length : 0;
            response.Headers["x-current-position"] = position.ToString();
            response.Headers["x-file-size"] = size;
            response.Headers["x-file-exists"] = !file.Exists ? "0" : position.ToString() == size ? "2" : "1";
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://localhost:8080/";
            Server server = new Server(prefix, args.Length > 1 ? args[1] : "uploads");
            server.Start();
            Console.WriteLine("Listening on {0}; press Enter to stop.", prefix);
            Console.ReadLine();
            server.Stop();
        }
    }
}
