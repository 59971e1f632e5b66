using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Exceptions;

namespace Application.Core.Services
{
    /// <summary>
    /// Devices of SNAP-L panels, exchanged as sections, and the panel's radio modes.
    /// </summary>
    public partial class SnapService
    {
        public IList<uint> GetDevicesIds(SnapL_DeviceType deviceType, Func<SnapPacketBase, SnapPacketBase> sendAndRecievePacket)
        {
            var answer = (SnapPacket_LI)sendAndRecievePacket(new SnapPacket_LI { DeviceType = deviceType });
            return answer.Ids.ToList();
        }

        /// <summary>
        /// outId is the id the panel answered with. A mode asks for that set of data (a Mode
        /// section in the request).
        /// </summary>
        public ICollection<SectionValue> GetDeviceData(uint id, out uint outId, int? mode = null)
        {
            var packet = new SnapPacket_LR(id.ToString(CultureInfo.InvariantCulture));
            if (mode != null)
            {
                packet.Data += ";" + SnapSections.Write(new[] { new SectionValue(SectionType.Mode, mode.Value) });
                Exchange(packet);
            }

            return GetSectionsFromReadPacket(packet, _serialPortAdapter.ReadTimeout, out outId);
        }

        /// <summary>
        /// Asks for the advanced parameters with one Command section per parameter number.
        /// </summary>
        public ICollection<SectionValue> GetDeviceSmartAdvancedData(uint id, ICollection<int> advancedParams, out uint outId)
        {
            var request = advancedParams.Select(param => new SectionValue(SectionType.Command, param));
            var packet = new SnapPacket_LR(id.ToString(CultureInfo.InvariantCulture) + ";" + SnapSections.Write(request));
            Exchange(packet);

            return GetSectionsFromReadPacket(packet, _serialPortAdapter.ReadTimeout, out outId);
        }

        /// <summary>
        /// A packet whose Data is only a device id is a request: it is sent and the answer is
        /// awaited for at most timeout ms. Otherwise Data already is an answer (id, ';', sections,
        /// e.g. the data of a detected smart device) and is only read.
        /// </summary>
        public ICollection<SectionValue> GetSectionsFromReadPacket(SnapPacket_LR packet, int timeout, out uint id)
        {
            if (uint.TryParse(packet.Data, NumberStyles.None, CultureInfo.InvariantCulture, out _))
            {
                Exchange(packet, timeout);
            }

            var data = packet.Data ?? string.Empty;
            var separator = data.IndexOf(';');
            id = uint.Parse(separator < 0 ? data : data.Substring(0, separator), CultureInfo.InvariantCulture);

            return SnapSections.Read(separator < 0 ? string.Empty : data.Substring(separator + 1));
        }

        public SnapPacketBase GetWritePacketFromSections(ICollection<SectionValue> sections, int deviceNumber)
        {
            return new SnapPacket_LW
            {
                DeviceType = SnapL_DeviceType.EventBus,
                Number = (uint)deviceNumber,
                Sections = sections.ToList()
            };
        }

        /// <summary>
        /// A smart device is named by the serial number in its DeviceSerialNumber section.
        /// </summary>
        public SnapPacketBase GetWritePacketForSmartDevice(ICollection<SectionValue> sections)
        {
            var identity = sections.First(s => s.Type == SectionType.DeviceSerialNumber);

            return new SnapPacket_LW
            {
                DeviceType = SnapL_DeviceType.SmartDevice,
                Number = uint.Parse(identity.Value, CultureInfo.InvariantCulture),
                Sections = sections.ToList()
            };
        }

        /// <summary>
        /// An answer led by an Error section (error character, message) is the panel refusing the
        /// device.
        /// </summary>
        public void WriteDeviceSnapL(SnapPacketBase packet)
        {
            var answer = Exchange(packet) as SnapPacket_LW;
            var error = answer?.Sections.FirstOrDefault();
            if (error != null && error.Type == SectionType.Error)
            {
                var errorCode = error.Value.Length > 0 ? error.Value[0] : '?';
                throw new WirelessDeviceException(errorCode, error.Values.Count > 1 ? error.Values[1] : string.Empty);
            }
        }

        public void RemoveDevices(SnapL_DeviceType deviceType)
        {
            Exchange(new SnapPacket_LE { DeviceType = deviceType });
        }

        public void SwitchMode(SnapL_ControlPanelMode mode, SnapL_DeviceType deviceType)
        {
            Exchange(new SnapPacket_LM { Mode = mode, DeviceType = deviceType });
        }

        public SnapPacket_Lr DetectSmartDevice(int timeout)
        {
            return Exchange(new SnapPacket_Lr(), timeout);
        }
    }
}
