using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using AppServer;

namespace VALNOTEC.Config.Two.Tests.Start
{
    /// <summary>
    /// Starts the application server stand-in on a free port of 127.0.0.1 with a fresh update
    /// folder and report folder, and points HttpService at it through VALNOTEC_APP_SERVER_URL.
    /// </summary>
    public sealed class AppServerStart : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly ApplicationServer _server;

        public string Updates => Path.Combine(_folder, "updates");
        public string Reports => Path.Combine(_folder, "reports");

        public AppServerStart()
        {
            Directory.CreateDirectory(Updates);
            Directory.CreateDirectory(Reports);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new ApplicationServer(port, Updates, Reports);
            Environment.SetEnvironmentVariable("VALNOTEC_APP_SERVER_URL", _server.Url);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("VALNOTEC_APP_SERVER_URL", null);
            _server.Dispose();
            Directory.Delete(_folder, true);
        }
    }
}
