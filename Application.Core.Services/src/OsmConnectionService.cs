/*
 * Connection to a device through the OSM server: a TCP connection to the IP and port of the
 * selected OSM connection (AppConfigurationBaseService.GetOsmConnectionParams).
 *
 * Login: the client sends one line of UTF-8 text ending in '\n', its fields separated by '\t':
 *   OSM password \t analyzer name \t device type (OsmDeviceTypeAttribute name, e.g. cp) \t serial number
 * and the server answers with one line and, unless it is OK, closes the connection:
 *   OK        the device is reached; from then on the connection carries SnapService's frames
 *             (documented in SnapService.cs) unchanged both ways between the client and the device
 *   PASSWORD  the password is refused: the client asks GetOsmPassword and logs in again
 *   SERIAL    no device has that serial number: the client asks GetOsmData and logs in again
 * The device's code is the OSM device code; the device refusing it (WrongCodeException,
 * DeviceTemporarilyBlockedException) asks GetOsmData too. A server that cannot be reached gives
 * OsmClientException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Exceptions;
using Application.Core.Interfaces;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.Utils.Attributes;
using MvvmCross;
using VALNOTEC.Config.Two.Core.Services;

namespace Application.Core.Services
{
    /// <summary>
    /// Connection to a device through the OSM server: after the login the jobs run as
    /// SnapConnectionService runs them, over the server's connection instead of the serial port.
    /// Smart-device actions are not offered through the server.
    /// </summary>
    public class OsmConnectionService : IConnectionService
    {
        private readonly AppConfigurationBaseService _appConfiguration;
        private readonly ServerPort _port = new ServerPort();
        private readonly SnapConnectionService _snap;

        public OsmConnectionService(IAppConfigurationService appConfiguration)
        {
            _appConfiguration = (AppConfigurationBaseService)appConfiguration;
            _snap = Mvx.IoCProvider.IoCConstruct<SnapConnectionService>(_port);
        }

        public IDevice GetConnectedDevice()
        {
            _port.Connection = _appConfiguration.GetOsmConnectionParams();
            return _snap.GetConnectedDevice();
        }

        public ConnectionSteps GetConnectionSteps(ConnectionTaskType taskType, IDevice device = null)
        {
            return ConnectionService.ConnectionStepsHelper.GetConnectionSteps(ConnectionService.ConnectionStepsHelper.ConnectionChannel.Osm, taskType, device);
        }

        public KeeloqFrameSBase GetWirelessDeviceSerialNumber(ConnectionInputModel inputModel)
        {
            return (KeeloqFrameSBase)Run(inputModel, () => _snap.GetWirelessDeviceSerialNumber(inputModel));
        }

        public void WriteConfiguration(WriteMemoryInputModel inputModel, DateTime? dateTime = null)
        {
            Run(inputModel, () =>
            {
                _snap.WriteConfiguration(inputModel, dateTime);
                return null;
            });
        }

        public IDevice ReadConfiguration(ReadMemoryInputModel inputModel)
        {
            return (IDevice)Run(inputModel, () => _snap.ReadConfiguration(inputModel));
        }

        public void UpdateFirmware(FirmwareUpdateInputModel inputModel)
        {
            Run(inputModel, () =>
            {
                _snap.UpdateFirmware(inputModel);
                return null;
            });
        }

        public void RestoreDefaults(WriteMemoryInputModel inputModel)
        {
            Run(inputModel, () =>
            {
                _snap.RestoreDefaults(inputModel);
                return null;
            });
        }

        public void ReadEventsHistory(ReadHistoryInputModel inputModel)
        {
            Run(inputModel, () =>
            {
                _snap.ReadEventsHistory(inputModel);
                return null;
            });
        }

        public object RemoveDevices(WriteMemoryInputModel inputModel, ICollection<int> deviceIds, SnapL_DeviceType deviceTypes)
        {
            throw new OsmClientException(Resource.SmartActionOsmServerConnectionNotSupported);
        }

        public void TestSmartHomeScene(ConnectionInputModel inputModel, string sceneName, IEnumerable<JallanorAction> actions)
        {
            throw new OsmClientException(Resource.SmartActionOsmServerConnectionNotSupported);
        }

        public SmartDevicesDetectModel WritePairUnpairSmart(WriteMemoryInputModel inputModel, SnapL_ControlPanelMode newMode)
        {
            throw new OsmClientException(Resource.SmartActionOsmServerConnectionNotSupported);
        }

        public ICollection<SmartDevice> RefreshSmartDevices(WriteMemoryInputModel inputModel)
        {
            throw new OsmClientException(Resource.SmartActionOsmServerConnectionNotSupported);
        }

        public ICollection<SectionValue> ReadSmartDeviceData(ReadMemoryInputModel inputModel, uint id, ICollection<int> advancedParams)
        {
            throw new OsmClientException(Resource.SmartActionOsmServerConnectionNotSupported);
        }

        public void WriteSmartDeviceData(WriteMemoryInputModel inputModel, ICollection<SectionValue> deviceSections)
        {
            throw new OsmClientException(Resource.SmartActionOsmServerConnectionNotSupported);
        }

        /// <summary>
        /// The view models end an OSM connection without waiting for it; it waits for a job that has
        /// started since, so it never closes that job's connection.
        /// </summary>
        public void EndConnection(bool isSetDiagnosticModeRequest = true)
        {
            lock (_port)
            {
                _snap.EndConnection(isSetDiagnosticModeRequest);
            }
        }

        /// <summary>
        /// Runs the job with the OSM device code as the device's code until the server and the
        /// device take the login and the code, asking for what they refused where the caller can
        /// be asked; a dismissed prompt cancels the job. A job's first try asks for the device's
        /// serial number and code first, so each job reaches the device the user names.
        /// </summary>
        private object Run(ConnectionInputModel inputModel, Func<object> job)
        {
            lock (_port)
            {
                var feedback = inputModel.ConnectionFeedback;
                feedback.GetSnapCode = serialNumber => Task.FromResult(_appConfiguration.GetOsmDeviceCode());
                if (inputModel.IsFirstTryConnection && feedback.GetOsmData != null)
                {
                    AskOsmData(feedback, null);
                }

                while (true)
                {
                    inputModel.Token.ThrowIfCancellationRequested();
                    _port.Connection = _appConfiguration.GetOsmConnectionParams();
                    _port.LoginError = null;
                    try
                    {
                        return job();
                    }
                    catch (Exception) when (_port.LoginError is OsmClientException)
                    {
                        throw _port.LoginError;
                    }
                    catch (Exception) when (_port.LoginError is WrongOsmPaswordException && feedback.GetOsmPassword != null)
                    {
                        _appConfiguration.SetOsmPassword(feedback.GetOsmPassword().Result ?? throw new OperationCanceledException());
                    }
                    catch (Exception e) when ((_port.LoginError is ConnectionException || e is WrongCodeException || e is DeviceTemporarilyBlockedException) && feedback.GetOsmData != null)
                    {
                        AskOsmData(feedback, _port.LoginError ?? e);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the device's serial number, code and type the user gives after the refusal (none
        /// before the first try).
        /// </summary>
        private void AskOsmData(ConnectionFeedbackModel feedback, Exception refusal)
        {
            var data = feedback.GetOsmData(refusal).Result ?? throw new OperationCanceledException();
            _appConfiguration.SetOsmSerial(data.SerialNumber);
            _appConfiguration.SetOsmDeviceCode(data.DeviceCode);
            if (data.Devicetype != OsmDeviceType.None)
            {
                _appConfiguration.SetOsmDeviceType(data.Devicetype);
            }
        }

        /// <summary>
        /// The server's connection as the port SnapService talks through: opening it connects and
        /// logs in.
        /// </summary>
        private class ServerPort : ISerialPortAdapter
        {
            private TcpClient _client;

            public OsmDeviceConnection Connection { get; set; }

            /// <summary>
            /// Why the last opening failed (null when it succeeded).
            /// </summary>
            public Exception LoginError { get; set; }

            public bool IsOpen => _client != null;

            public bool IsOpening => false;

            public int ReadTimeout { get; set; }

            public int WriteTimeout { get; set; }

            public void OpenPort()
            {
                try
                {
                    _client = new TcpClient(Connection.IP, Connection.PortInt) { ReceiveTimeout = ReadTimeout, SendTimeout = WriteTimeout };
                }
                catch (Exception e) when (e is SocketException || e is ArgumentException)
                {
                    throw LoginError = new OsmClientException(e.Message);
                }

                var type = typeof(OsmDeviceType).GetField(Connection.DeviceType.ToString()).GetCustomAttributes(typeof(OsmDeviceTypeAttribute), false).Cast<OsmDeviceTypeAttribute>().Single().Name;
                Write(Encoding.UTF8.GetBytes(string.Join("\t", Connection.OsmPassword, Connection.AnalyzerName, type, Connection.SerialNumber) + "\n"));
                var answer = new List<byte>();
                int next;
                while ((next = _client.GetStream().ReadByte()) >= 0 && next != '\n')
                {
                    answer.Add((byte)next);
                }

                switch (Encoding.UTF8.GetString(answer.ToArray()))
                {
                    case "OK":
                        return;
                    case "PASSWORD":
                        LoginError = new WrongOsmPaswordException();
                        break;
                    default:
                        LoginError = new ConnectionException();
                        break;
                }

                Close();
                throw LoginError;
            }

            public void Close()
            {
                _client?.Dispose();
                _client = null;
            }

            public byte[] Read()
            {
                return Read(int.MaxValue);
            }

            public byte[] Read(int bytesToRead)
            {
                var buffer = new byte[Math.Min(bytesToRead, _client?.Available ?? 0)];
                var read = buffer.Length == 0 ? 0 : _client.GetStream().Read(buffer, 0, buffer.Length);
                return buffer.Take(read).ToArray();
            }

            public void Write(byte[] buffer)
            {
                _client?.GetStream().Write(buffer, 0, buffer.Length);
            }

            public void Clear()
            {
                Read();
            }
        }
    }
}
