using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UploadServer;

namespace BreakpointTransmission.Client.Tests
{
    /// <summary>
    /// Runs the stubs/ upload server in-process on a free localhost port, storing into a new
    /// temporary folder, and makes the source files that the tests upload.
    /// </summary>
    sealed class StandInServer : IDisposable
    {
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly Server m_Server;

        public StandInServer()
        {
            Url = FreeUrl();
            Folder = Path.Combine(m_Root, "server");
            Directory.CreateDirectory(Path.Combine(m_Root, "source"));
            m_Server = new Server(Url, Folder);
            m_Server.Start();
        }

        public string Url { get; private set; }

        public string Folder { get; private set; }

        /// <summary>
        /// A localhost URL that nothing listens on when it is made.
        /// </summary>
        public static string FreeUrl()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://localhost:" + port + "/";
        }

        public string NewFile(int length)
        {
            byte[] bytes = new byte[length];
            new Random(length).NextBytes(bytes);
            string path = Path.Combine(m_Root, "source", Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// What the server stored for the source file at path, whatever identity folder it is in.
        /// </summary>
        public byte[] Stored(string path)
        {
            return File.ReadAllBytes(Directory.GetFiles(Folder, Path.GetFileName(path), SearchOption.AllDirectories).Single());
        }

        public void Dispose()
        {
            m_Server.Stop();
            Directory.Delete(m_Root, true);
        }
    }
}
