// Stands in for the device: the SNAP-L devices of a simulated panel, kept as the sections the
// packets carry (SnapSections). Devices on the event bus are numbered by the program (LW EventBus);
// smart devices are paired while the panel is in a pairing mode, get the next free node, are listed
// and read by their serial number (LD names them 10000 + node), and keep their advanced parameters
// as Command sections (number, value), checked against the limits SmartDeviceService gives their
// kind, with the name and line (zone or output) last written. LI lists, LR reads, LW writes (refused
// with an Error section), LD and LE remove, LM switches the mode, Lr reports the device paired or
// unpaired since, Ln goes back to the normal mode.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;

namespace Panel
{
    public partial class SimulatedPanel
    {
        private const int SmartDeviceIdBase = 10000;

        private readonly SortedDictionary<uint, List<SectionValue>> _eventBusDevices = new SortedDictionary<uint, List<SectionValue>>();
        private readonly SortedDictionary<uint, List<SectionValue>> _smartDevices = new SortedDictionary<uint, List<SectionValue>>();
        private string _changedSmartDevice;

        /// <summary>
        /// The mode LM last switched the panel to for its smart devices.
        /// </summary>
        public SnapL_ControlPanelMode SmartMode { get; private set; }

        /// <summary>
        /// A smart device signals (its button is pressed): a panel in a pairing mode pairs it, a
        /// panel in an unpairing mode unpairs it, and Lr then reports it.
        /// </summary>
        public void SmartDeviceSignals(SmartDevice device)
        {
            lock (Lock)
            {
                var serial = (uint)device.SerialNumber;
                var known = _smartDevices.TryGetValue(serial, out var sections);
                if ((SmartMode == SnapL_ControlPanelMode.StartPairing || SmartMode == SnapL_ControlPanelMode.PairingMode) && !known)
                {
                    device.Node = 1;
                    while (_smartDevices.Values.Any(d => NodeOf(d) == device.Node))
                    {
                        device.Node++;
                    }

                    _smartDevices[serial] = _smartDeviceService.GetWriteSections(device).ToList();
                    _changedSmartDevice = DeviceData(serial, _smartDevices[serial]);
                }
                else if ((SmartMode == SnapL_ControlPanelMode.ForceUnpair || SmartMode == SnapL_ControlPanelMode.ScanningMode) && known)
                {
                    _smartDevices.Remove(serial);
                    _changedSmartDevice = DeviceData(serial, sections);
                }
            }
        }

        private void HandleSnapL(SnapPacketBase packet)
        {
            switch (packet)
            {
                case SnapPacket_LI li:
                    li.Ids = DevicesOf(li.DeviceType).Keys.ToList();
                    break;
                case SnapPacket_LR lr:
                    ReadDevice(lr);
                    break;
                case SnapPacket_LW lw:
                    lw.Sections = WriteDevice(lw);
                    break;
                case SnapPacket_LD ld:
                    foreach (var id in ld.DevicesToRemoveIds)
                    {
                        _eventBusDevices.Remove((uint)id);
                        foreach (var smartDevice in _smartDevices.Where(d => NodeOf(d.Value) + SmartDeviceIdBase == id).ToList())
                        {
                            _smartDevices.Remove(smartDevice.Key);
                        }
                    }

                    break;
                case SnapPacket_LE le:
                    foreach (var id in DevicesOf(le.DeviceType).Keys.ToList())
                    {
                        _smartDevices.Remove(id);
                        _eventBusDevices.Remove(id);
                    }

                    break;
                case SnapPacket_LM lm:
                    if (lm.Mode != SnapL_ControlPanelMode.Nothing)
                    {
                        SmartMode = lm.Mode;
                        _changedSmartDevice = null;
                    }

                    break;
                case SnapPacket_Lr lr:
                    lr.Result = _changedSmartDevice != null;
                    lr.Data = _changedSmartDevice ?? "0";
                    if (lr.Result)
                    {
                        SmartMode = SnapL_ControlPanelMode.None;
                        _changedSmartDevice = null;
                    }

                    break;
                case SnapPacket_Ln _:
                    SmartMode = SnapL_ControlPanelMode.None;
                    break;
                default:
                    throw new Refusal('U', "Unknown command " + packet.Command);
            }
        }

        private SortedDictionary<uint, List<SectionValue>> DevicesOf(SnapL_DeviceType deviceType)
        {
            switch (deviceType)
            {
                case SnapL_DeviceType.SmartDevices:
                case SnapL_DeviceType.SmartDevice:
                    return _smartDevices;
                case SnapL_DeviceType.EventBus:
                    return _eventBusDevices;
                default:
                    var smartTag = deviceType == SnapL_DeviceType.SmartTag;
                    return new SortedDictionary<uint, List<SectionValue>>(_eventBusDevices.Where(d => IsSmartTag(d.Value) == smartTag).ToDictionary(d => d.Key, d => d.Value));
            }
        }

        private bool IsSmartTag(IEnumerable<SectionValue> sections)
        {
            var serial = sections.FirstOrDefault(s => s.Type == SectionType.WSerialNumber || s.Type == SectionType.WZoneSN);
            var device = serial != null && uint.TryParse(serial.Value, NumberStyles.None, CultureInfo.InvariantCulture, out var number)
                ? _wirelessDeviceService.GetDeviceInstance(number)
                : null;
            return device != null && (_wirelessDeviceService.IsSmartTag(device) || _wirelessDeviceService.IsRemoteController(device));
        }

        /// <summary>
        /// The request is the id, and maybe a Mode section or one Command section per parameter
        /// asked for; the answer is the id and the device's sections, or only the parameters
        /// asked for with the device's identity.
        /// </summary>
        private void ReadDevice(SnapPacket_LR lr)
        {
            var parts = (lr.Data ?? string.Empty).Split(new[] { ';' }, 2);
            var id = uint.Parse(parts[0], CultureInfo.InvariantCulture);
            var asked = SnapSections.Read(parts.Length > 1 ? parts[1] : string.Empty)
                .Where(s => s.Type == SectionType.Command).Select(s => s.Value).ToList();
            if (!_eventBusDevices.TryGetValue(id, out var sections) && !_smartDevices.TryGetValue(id, out sections))
            {
                lr.Data = DeviceData(id, new[] { new SectionValue(SectionType.Error, "H", "No device " + id) });
                return;
            }

            lr.Data = DeviceData(id, asked.Count == 0 ? sections : sections.Where(s => s.Type != SectionType.Command || asked.Contains(s.Value)));
        }

        private List<SectionValue> WriteDevice(SnapPacket_LW lw)
        {
            if (lw.DeviceType != SnapL_DeviceType.SmartDevice)
            {
                _eventBusDevices[lw.Number] = lw.Sections;
                return new List<SectionValue>();
            }

            if (!_smartDevices.TryGetValue(lw.Number, out var known))
            {
                return new List<SectionValue> { new SectionValue(SectionType.Error, "H", "No smart device " + lw.Number) };
            }

            var parameters = _smartDeviceService.GetAdvancedParameters(_smartDeviceService.CreateSmartDeviceFromSections(known));
            var written = lw.Sections.Where(s => s.Type == SectionType.Command && s.Values.Count >= 2).ToList();
            foreach (var section in written)
            {
                var parameter = parameters.FirstOrDefault(p => p.Id.ToString(CultureInfo.InvariantCulture) == section.Values[0]);
                if (parameter == null || !long.TryParse(section.Values[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value)
                    || value < parameter.MinValue || value > parameter.MaxValue)
                {
                    return new List<SectionValue> { new SectionValue(SectionType.Error, "V", "Parameter " + section.Values[0] + " out of range") };
                }
            }

            var kept = lw.Sections.Where(s => s.Type == SectionType.Name || s.Type == SectionType.InputOrOutputIndexADR).ToList();
            _smartDevices[lw.Number] = known
                .Where(s => !kept.Any(k => k.Type == s.Type) && !(s.Type == SectionType.Command && written.Any(w => w.Values[0] == s.Values[0])))
                .Concat(kept)
                .Concat(written)
                .ToList();
            return new List<SectionValue>();
        }

        private static int NodeOf(IEnumerable<SectionValue> sections)
        {
            return int.Parse(sections.First(s => s.Type == SectionType.DeviceSerialNumber).Values[4], CultureInfo.InvariantCulture);
        }

        private static string DeviceData(uint id, IEnumerable<SectionValue> sections)
        {
            return id.ToString(CultureInfo.InvariantCulture) + ";" + SnapSections.Write(sections);
        }
    }
}
