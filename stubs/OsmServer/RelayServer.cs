// Stands in for the OSM server: on 127.0.0.1 it takes the login that OsmConnectionService sends
// (described at the top of OsmConnectionService.cs), checks the password, finds the device by its
// serial number among the simulated panels it was started with, and then relays the requests to
// that panel's configuration port and its answers back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Panel;

namespace OsmServer
{
    public class RelayServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly string _password;
        private readonly SimulatedPanel[] _panels;

        /// <summary>
        /// Port 0 takes a free port; Port tells which.
        /// </summary>
        public RelayServer(int port, string password, params SimulatedPanel[] panels)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _password = password;
            _panels = panels;
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Task.Run(Serve);
        }

        public int Port { get; }

        /// <summary>
        /// Usage: OsmServer PORT PASSWORD MODEL:SERIAL:FIRMWARE:CODE...; each panel is given by its
        /// model (DeviceType name), decimal serial number, firmware version and access code. Serves
        /// until the process is stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            var panels = args.Skip(2).Select(a => a.Split(':'))
                .Select(p => new SimulatedPanel(Enum.Parse<DeviceType>(p[0]), uint.Parse(p[1]), p[2], p[3])).ToArray();
            using (var server = new RelayServer(int.Parse(args[0]), args[1], panels))
            {
                Console.WriteLine($"OSM server stand-in listening at 127.0.0.1:{server.Port}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return;
                }

                _ = Task.Run(() => Relay(client));
            }
        }

        private void Relay(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var login = new List<byte>();
                int next;
                while ((next = stream.ReadByte()) >= 0 && next != '\n')
                {
                    login.Add((byte)next);
                }

                // password, analyzer name, device type, serial number
                var fields = Encoding.UTF8.GetString(login.ToArray()).Split('\t');
                var panel = _panels.FirstOrDefault(p => fields.Length == 4 && p.SerialNumber.ToString() == fields[3]);
                var answer = fields[0] != _password ? "PASSWORD" : panel == null ? "SERIAL" : "OK";
                stream.Write(Encoding.UTF8.GetBytes(answer + "\n"));
                if (answer != "OK")
                {
                    return;
                }

                // One session at a time talks to a panel: a new one waits until the last has closed.
                lock (panel)
                {
                    panel.OpenPort();
                    var buffer = new byte[4096];
                    var socket = client.Client;
                    // Until the client closes the connection: its bytes to the panel, the panel's to it.
                    while (!(socket.Poll(10000, SelectMode.SelectRead) && socket.Available == 0))
                    {
                        if (socket.Available > 0)
                        {
                            panel.Write(buffer.Take(stream.Read(buffer, 0, buffer.Length)).ToArray());
                        }

                        var answerBytes = panel.Read();
                        stream.Write(answerBytes, 0, answerBytes.Length);
                    }

                    panel.Close();
                }
            }
        }
    }
}
