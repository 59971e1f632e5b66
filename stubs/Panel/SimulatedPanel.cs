// Stands in for the device: a simulated control panel or transmitter of a supported model. It is
// the device's configuration port (ISerialPortAdapter; its information port is InformationPort):
// each SNAP request frame written to it is answered, from the request and the state the panel
// keeps, by an answer frame that the next Read returns. Frames are built and checked by SnapService's own frame code, payloads by the packets
// of Domain.Snap.Packets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.History;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Exceptions;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Services;

namespace Panel
{
    public partial class SimulatedPanel : PanelPort
    {
        private const byte StartOfFrame = 0x02;
        private const byte EndOfFrame = 0x03;
        private const int WrongCodesBeforeBlock = 3;
        private const uint FlashSize = 0x400000;

        private static readonly Dictionary<string, Type> PacketTypes = typeof(SnapPacketBase).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(SnapPacketBase)) && !t.IsAbstract)
            .ToDictionary(t => ((SnapPacketBase)Activator.CreateInstance(t)).Command, t => t);

        private readonly ICrcService _crcService = new CrcService();
        private readonly IMemoryMapService _memoryMapService;
        private readonly IDeviceService _deviceService;
        private readonly IWirelessDeviceService _wirelessDeviceService;
        private readonly ISmartDeviceService _smartDeviceService;
        private readonly IDevice _modelDevice;
        private readonly List<byte> _received = new List<byte>();
        private readonly Dictionary<(SnapMemoryArea Area, int Index), byte[]> _memory = new Dictionary<(SnapMemoryArea, int), byte[]>();
        private readonly Dictionary<(SnapMemoryArea Area, int Index), byte[]> _incoming = new Dictionary<(SnapMemoryArea, int), byte[]>();
        private readonly Dictionary<SnapK_WirelessDeviceType, SortedDictionary<uint, SnapPacket_WR>> _wireless = new Dictionary<SnapK_WirelessDeviceType, SortedDictionary<uint, SnapPacket_WR>>();
        private (uint, uint, uint)? _heard;
        private int _wrongCodes;
        private DateTime _blockedUntil;

        /// <summary>
        /// A panel as it leaves the factory: its model's blank configuration, the administrator as
        /// its only user, no radio or smart devices. The firmware version is the text DI reports (hexadecimal digits).
        /// </summary>
        public SimulatedPanel(DeviceType model, uint serialNumber, string firmwareVersion, string accessCode)
        {
            var binarySerializeService = new BinarySerializeService();
            var context = new DataContext();
            _memoryMapService = new MemoryMapService(binarySerializeService, new CryptographyService(), _crcService);
            _wirelessDeviceService = new WirelessDeviceService(context);
            _smartDeviceService = new SmartDeviceService(context);
            _deviceService = new DeviceService(_wirelessDeviceService, _memoryMapService, binarySerializeService, _smartDeviceService);
            _modelDevice = DeviceFactory.GetBlankDevice(model, true);

            Model = model;
            SerialNumber = serialNumber;
            FirmwareVersion = firmwareVersion;
            AccessCode = accessCode;
            Modules = _modelDevice.Properties.Hardware.BuiltInModules.ToList();
            RestoreFactoryState();
        }

        public DeviceType Model { get; }

        /// <summary>
        /// The port the panel reports its events on.
        /// </summary>
        public InformationPort InformationPort { get; } = new InformationPort();

        public uint SerialNumber { get; }

        public string FirmwareVersion { get; private set; }

        public string AccessCode { get; set; }

        /// <summary>
        /// How long code entry stays blocked after repeated wrong codes.
        /// </summary>
        public TimeSpan CodeBlockTime { get; set; } = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Extension modules fitted (DM).
        /// </summary>
        public List<DeviceModule> Modules { get; }

        public bool ProgrammingMode { get; private set; }

        private int MaxDataSize => _modelDevice.Properties.Hardware.RecvBufferSize > 0 ? _modelDevice.Properties.Hardware.RecvBufferSize : 256;

        public override void Close()
        {
            lock (Lock)
            {
                base.Close();
                _received.Clear();
            }
        }

        /// <summary>
        /// Takes the bytes as the device's receiver does: each whole frame is answered at once;
        /// a frame whose CRC does not match gets no answer.
        /// </summary>
        public override void Write(byte[] buffer)
        {
            if (!IsOpen)
            {
                return;
            }

            lock (Lock)
            {
                _received.AddRange(buffer);
                int end;
                while ((end = _received.IndexOf(EndOfFrame)) >= 0)
                {
                    var start = _received.LastIndexOf(StartOfFrame, end);
                    var content = start < 0 ? null : _received.Skip(start + 1).Take(end - start - 1).ToArray();
                    _received.RemoveRange(0, end + 1);
                    if (content == null)
                    {
                        continue;
                    }

                    try
                    {
                        var answer = Answer(SnapService.ReadFrameText(_crcService, content));
                        if (answer != null)
                        {
                            Send(SnapService.BuildFrame(_crcService, answer));
                        }
                    }
                    catch (ConnectionException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The answer text (command and payload) to one request text: the request's packet with
        /// the panel's answer in it, or "!" with an error character and a message when the panel
        /// refuses it; null while the panel restarts and does not answer.
        /// </summary>
        public string Answer(string request)
        {
            lock (Lock)
            {
                try
                {
                    var command = request.Length < 2 ? request : request.Substring(0, 2);
                    if (!PacketTypes.TryGetValue(command, out var type))
                    {
                        throw new Refusal('U', "Unknown command " + command);
                    }

                    if (Restarting && command != "FA")
                    {
                        return null;
                    }

                    var packet = (SnapPacketBase)Activator.CreateInstance(type);
                    packet.ReadPayload(request.Substring(command.Length));
                    Handle(packet);
                    return packet.Command + packet.GetPayload();
                }
                catch (Refusal refusal)
                {
                    return "!" + refusal.Code + refusal.Message;
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    return "!F" + e.Message;
                }
            }
        }

        private void Handle(SnapPacketBase packet)
        {
            switch (packet)
            {
                case SnapPacket_DI di:
                    di.Data = GetDeviceInfo(di.Info);
                    break;
                case SnapPacket_DM dm:
                    dm.Modules = Modules.ToList();
                    break;
                case SnapPacket_PM pm:
                    if (pm.Programming != ProgrammingMode)
                    {
                        ProgrammingMode = pm.Programming;
                        Report(pm.Programming ? PanelEvent.ServiceBegin : PanelEvent.ServiceEnd);
                    }

                    break;
                case SnapPacket_CC cc:
                    cc.Authorization = CheckCode(cc.Code);
                    break;
                case SnapPacket_ST st:
                    SetClock(st.Time);
                    break;
                case SnapPacket_HI hi:
                    ReadHistoryInfo(hi);
                    break;
                case SnapPacket_FC fc:
                    fc.Result = FirmwareCode == null || fc.Code == FirmwareCode;
                    break;
                case SnapPacket_FS fs:
                    SwapFirmware(fs);
                    break;
                case SnapPacket_RS _:
                    Restart();
                    break;
                case SnapPacket_SI si:
                    ReadSectorsInfo(si);
                    break;
                case SnapPacket_SS ss:
                    RunScene(ss);
                    break;
                case SnapPacket_FA fa:
                    fa.Result = Restarting ? (bool?)null : _runsSwappedFirmware;
                    break;
                case SnapPacket_MI mi:
                    mi.Indexes = _memory.Keys.Where(k => k.Area == mi.Area).Select(k => k.Index).OrderBy(i => i).ToList();
                    break;
                case SnapPacket_MR mr:
                    ReadRecord(mr);
                    break;
                case SnapPacket_MW mw:
                    WriteRecord(mw);
                    break;
                case SnapPacket_MC mc:
                    ClearRecord(mc);
                    break;
                case SnapPacket_WI wi:
                    wi.Ids = Wireless(wi.DeviceType).Keys.ToList();
                    break;
                case SnapPacket_WR wr:
                    ReadWireless(wr);
                    break;
                case SnapPacket_WA wa:
                    AddWireless(wa);
                    break;
                case SnapPacket_WX wx:
                    Wireless(wx.DeviceType).Clear();
                    break;
                case SnapPacket_WL wl:
                    IsListening = wl.Listening;
                    _heard = null;
                    break;
                case SnapPacket_WF wf:
                    wf.Heard = _heard != null;
                    (wf.SerialNumber, wf.Sync, wf.ReSync) = _heard ?? default;
                    break;
                default:
                    HandleSnapL(packet);
                    break;
            }
        }

        private string GetDeviceInfo(DeviceInfo info)
        {
            var identifiers = PanelIdentity.Of(Model);
            switch (info)
            {
                case DeviceInfo.FirmwareVersion:
                    return FirmwareVersion;
                case DeviceInfo.ScmdIdSerial:
                    return Hex(SerialNumber);
                case DeviceInfo.ScmdIdProdId:
                    return Hex(identifiers[0]);
                case DeviceInfo.ScmdIdProdVer:
                    return Hex(identifiers[1]);
                case DeviceInfo.ScmdIdSnapSoftModules:
                    return Hex(identifiers[2]);
                case DeviceInfo.ScmdIdFlashSize:
                    return Hex(FlashSize);
                case DeviceInfo.ScmdIdBoardVer:
                    return Hex(1);
                case DeviceInfo.ScmdIdSnapMaxDataSize:
                    return Hex((uint)MaxDataSize);
                case DeviceInfo.FirmwareReferenceKey:
                    return FirmwareReferenceKey;
                case DeviceInfo.ScmdIdEfifoVersion:
                    return Hex(HistoryParser.SupportedVersion);
                default:
                    return Hex(0);
            }
        }

        private static string Hex(uint value)
        {
            return value.ToString("X8");
        }

        /// <summary>
        /// A right code gives the administrator's authorization; after WrongCodesBeforeBlock wrong
        /// codes in a row code entry is blocked for CodeBlockTime, the right code too.
        /// </summary>
        private Application.Core.Domain.Connection.AuthorizationType CheckCode(string code)
        {
            if (DateTime.UtcNow < _blockedUntil)
            {
                throw new Refusal('B', "Code entry is blocked");
            }

            if (code != AccessCode)
            {
                if (++_wrongCodes >= WrongCodesBeforeBlock)
                {
                    _wrongCodes = 0;
                    _blockedUntil = DateTime.UtcNow + CodeBlockTime;
                }

                throw new Refusal('C', "Wrong code");
            }

            _wrongCodes = 0;
            return Application.Core.Domain.Connection.AuthorizationType.Admin;
        }

        /// <summary>
        /// A memory request that carries a code is refused unless the code is the access code.
        /// </summary>
        private void CheckAreaCode(string code)
        {
            if (!string.IsNullOrEmpty(code) && code != AccessCode)
            {
                throw new Refusal('C', "Wrong code");
            }
        }

        private void ReadRecord(SnapPacket_MR mr)
        {
            CheckAreaCode(mr.Code);
            var data = GetRecord(mr.Area, mr.Index);
            mr.Result = data != null;
            mr.Total = data?.Length ?? 0;
            mr.Bytes = data == null ? new byte[0] : data.Skip(mr.Offset).Take(MaxDataSize).ToArray();
        }

        private byte[] GetRecord(SnapMemoryArea area, int index)
        {
            if (area == SnapMemoryArea.History)
            {
                return GetHistorySector(index);
            }

            return _memory.TryGetValue((area, index), out var data) ? data : null;
        }

        /// <summary>
        /// Blocks are gathered until the record is whole; only then does it replace the stored
        /// one, if the panel takes it (a configuration image must be whole and its CRC right).
        /// </summary>
        private void WriteRecord(SnapPacket_MW mw)
        {
            CheckAreaCode(mw.Code);
            var key = (mw.Area, mw.Index);
            if (mw.Offset == 0 && mw.Total >= 0)
            {
                _incoming[key] = new byte[mw.Total];
            }

            var block = mw.Bytes;
            mw.Bytes = new byte[0];
            mw.Result = block.Length <= MaxDataSize && _incoming.TryGetValue(key, out var record)
                && record.Length == mw.Total && mw.Offset + block.Length <= mw.Total;
            if (!mw.Result)
            {
                _incoming.Remove(key);
                return;
            }

            Array.Copy(block, 0, _incoming[key], mw.Offset, block.Length);
            if (mw.Offset + block.Length == mw.Total)
            {
                mw.Result = TakeRecord(mw.Area, mw.Index, _incoming[key]);
                _incoming.Remove(key);
            }
        }

        private bool TakeRecord(SnapMemoryArea area, int index, byte[] data)
        {
            if (area == SnapMemoryArea.Config)
            {
                try
                {
                    _memoryMapService.Deserialize(data, true, Model);
                }
                catch (Exception)
                {
                    return false;
                }

                Report(PanelEvent.ConfigurationChanged);
            }
            else if (area == SnapMemoryArea.Sector && !IsSector(index, data))
            {
                return false;
            }

            _memory[(area, index)] = data;
            return true;
        }

        /// <summary>
        /// Clearing the whole configuration memory restores the factory state.
        /// </summary>
        private void ClearRecord(SnapPacket_MC mc)
        {
            CheckAreaCode(mc.Code);
            if (mc.Area == SnapMemoryArea.Config && mc.Index == SnapMemoryPacketBase.AllIndexes)
            {
                RestoreFactoryState();
                Report(PanelEvent.Startup);
            }
            else
            {
                foreach (var key in _memory.Keys.Where(k => k.Area == mc.Area && (mc.Index == SnapMemoryPacketBase.AllIndexes || k.Index == mc.Index)).ToList())
                {
                    _memory.Remove(key);
                }
            }

            mc.Result = true;
        }

        private void RestoreFactoryState()
        {
            _memory.Clear();
            _incoming.Clear();
            _wireless.Clear();
            _eventBusDevices.Clear();
            _smartDevices.Clear();
            var blankFile = _modelDevice.Properties.BlankFileName;
            var blankDevice = _deviceService.DeserializeDevice(Model, new ResourceAssets().GetResourceTextAssets(blankFile));
            _memory[(SnapMemoryArea.Config, 0)] = _memoryMapService.Serialize(blankDevice.Config);

            // A control panel leaves the factory with its administrator (default code) as its only
            // user: one record of the user table, or user record 0 for the newer user commands.
            var support = _modelDevice.Properties.Support;
            if (support.Users)
            {
                var administrator = UserFactory.GetBasicUser(UserFactory.GetAdministrator(_modelDevice.Counts.Partitions, 4));
                administrator.SupportsName = support.UserNewSnapCommands || support.UserName;
                using (var stream = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        administrator.Serialize(writer);
                    }

                    _memory[(support.UserNewSnapCommands ? SnapMemoryArea.User : SnapMemoryArea.UserTable, support.UserNewSnapCommands ? administrator.Id : 0)] = stream.ToArray();
                }
            }
        }

        /// <summary>
        /// True while the panel listens for the radio frames of new devices (WL).
        /// </summary>
        public bool IsListening { get; private set; }

        /// <summary>
        /// A radio device transmits (its serial number tells its type); a listening panel hears
        /// the frame and reports it to WF.
        /// </summary>
        public void Transmit(uint serialNumber, uint sync = 0, uint resync = 0)
        {
            lock (Lock)
            {
                if (IsListening)
                {
                    _heard = (serialNumber, sync, resync);
                }
            }
        }

        private SortedDictionary<uint, SnapPacket_WR> Wireless(SnapK_WirelessDeviceType list)
        {
            if (!_wireless.TryGetValue(list, out var devices))
            {
                _wireless[list] = devices = new SortedDictionary<uint, SnapPacket_WR>();
            }

            return devices;
        }

        private void ReadWireless(SnapPacket_WR wr)
        {
            if (!Wireless(wr.DeviceType).TryGetValue(wr.Number, out var device))
            {
                throw new Refusal('H', "No device " + wr.Number);
            }

            wr.SerialNumber = device.SerialNumber;
            wr.Sync = device.Sync;
            wr.Resync = device.Resync;
        }

        /// <summary>
        /// The device keeps the number it asks for (its zone line, counted from 0) while that is
        /// free; otherwise it gets the lowest free number from 1.
        /// </summary>
        private void AddWireless(SnapWirelessPacketBase wa)
        {
            var devices = Wireless(wa.DeviceType);
            if (devices.ContainsKey(wa.Number))
            {
                wa.Number = 1;
                while (devices.ContainsKey(wa.Number))
                {
                    wa.Number++;
                }
            }

            devices[wa.Number] = new SnapPacket_WR { DeviceType = wa.DeviceType, Number = wa.Number, SerialNumber = wa.SerialNumber, Sync = wa.Sync, Resync = wa.Resync };
        }

        private class Refusal : Exception
        {
            public Refusal(char code, string message)
                : base(message)
            {
                Code = code;
            }

            public char Code { get; }
        }

        /// <summary>
        /// The blank configurations the core embeds.
        /// </summary>
        private class ResourceAssets : AssetsServiceBase
        {
            public override void SetAssetManager(object assetManager)
            {
            }

            public override byte[] GetFileAssets(string assetName) => throw new NotSupportedException(assetName);

            public override string GetFileTextAssets(string assetName) => throw new NotSupportedException(assetName);
        }
    }
}
