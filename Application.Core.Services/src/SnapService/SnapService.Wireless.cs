/*
 * Handles radio devices of panels without SNAP-L: detectors, sirens, smart tags and remote devices
 * share one private path that differs only in the SnapK_WirelessDeviceType sent. Ids come from WI,
 * one device from WR, adding goes through WA and removing a whole kind through WX. Learning a new
 * transmitter is a session: StartListening, then ListenWirelessDevice called until it returns a
 * frame, then StopListening.
 */
using System.Collections.Generic;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.WirelessDevices;

namespace Application.Core.Services
{
    /// <summary>
    /// Radio device lists of panels without SNAP-L and listening for new radio devices.
    /// </summary>
    public partial class SnapService
    {
        public void StartListening()
        {
            // WL switches the panel's listening on; the answer is not checked.
            Exchange(new SnapPacket_WL { Listening = true });
        }

        public void StopListening()
        {
            Exchange(new SnapPacket_WL { Listening = false });
        }

        /// <summary>
        /// The frame heard since listening started, or null while none was.
        /// </summary>
        public KeeloqFrameSBase ListenWirelessDevice()
        {
            var answer = Exchange(new SnapPacket_WF());
            // Heard false means nothing was received yet, so the caller asks again later.
            if (!answer.Heard)
            {
                return null;
            }

            // Only the serial number and the two counter values are taken from the answer.
            return new KeeloqFrameSBase { SerialNumber = answer.SerialNumber, Sync = answer.Sync, ReSync = answer.ReSync };
        }

        public IEnumerable<uint> GetDetectorIds() => GetWirelessIds(SnapK_WirelessDeviceType.Detector);

        public WirelessDevice GetDetector(uint id) => GetWireless(SnapK_WirelessDeviceType.Detector, id);

        /// <summary>
        /// Takes any WirelessDeviceBase, while the other Add methods take WirelessDevice.
        /// </summary>
        public void AddDetector(WirelessDeviceBase detector) => AddWireless(SnapK_WirelessDeviceType.Detector, detector);

        public void RemoveAllDetectors() => RemoveAllWireless(SnapK_WirelessDeviceType.Detector);

        public IEnumerable<uint> GetSirenIds() => GetWirelessIds(SnapK_WirelessDeviceType.Siren);

        public WirelessDevice GetSiren(uint id) => GetWireless(SnapK_WirelessDeviceType.Siren, id);

        public void AddSiren(WirelessDevice siren) => AddWireless(SnapK_WirelessDeviceType.Siren, siren);

        public void RemoveAllSirens() => RemoveAllWireless(SnapK_WirelessDeviceType.Siren);

        public IEnumerable<uint> GetSmartTagIds() => GetWirelessIds(SnapK_WirelessDeviceType.SmartTag);

        public WirelessDevice GetSmartTag(uint id) => GetWireless(SnapK_WirelessDeviceType.SmartTag, id);

        public void AddSmartTag(WirelessDevice smartTag) => AddWireless(SnapK_WirelessDeviceType.SmartTag, smartTag);

        public void RemoveAllSmartTags() => RemoveAllWireless(SnapK_WirelessDeviceType.SmartTag);

        public IEnumerable<uint> GetRemoteDeviceIds() => GetWirelessIds(SnapK_WirelessDeviceType.RemoteDevice);

        public WirelessDevice GetRemoteDevice(uint id) => GetWireless(SnapK_WirelessDeviceType.RemoteDevice, id);

        public void AddRemoteDevice(WirelessDevice remoteDevice) => AddWireless(SnapK_WirelessDeviceType.RemoteDevice, remoteDevice);

        public void RemoveAllRemoteDevices() => RemoveAllWireless(SnapK_WirelessDeviceType.RemoteDevice);

        private IEnumerable<uint> GetWirelessIds(SnapK_WirelessDeviceType deviceType)
        {
            return Exchange(new SnapPacket_WI { DeviceType = deviceType }).Ids;
        }

        private WirelessDevice GetWireless(SnapK_WirelessDeviceType deviceType, uint id)
        {
            // Number is taken from the answer rather than from id.
            var answer = Exchange(new SnapPacket_WR { DeviceType = deviceType, Number = id });

            // Sync and Resync are wrapped back into a KeeloqCounter, the shape AddWireless reads
            // them from.
            return new WirelessDevice
            {
                Number = answer.Number,
                SerialNumber = answer.SerialNumber,
                KeeloqCounter = new KeeloqCounter { Sync = answer.Sync, Resync = answer.Resync }
            };
        }

        private void AddWireless(SnapK_WirelessDeviceType deviceType, WirelessDeviceBase device)
        {
            // A device without a KeeloqCounter is sent with Sync and Resync 0.
            Exchange(new SnapPacket_WA
            {
                DeviceType = deviceType,
                Number = device.Number,
                SerialNumber = device.SerialNumber,
                Sync = device.KeeloqCounter?.Sync ?? 0,
                Resync = device.KeeloqCounter?.Resync ?? 0
            });
        }

        private void RemoveAllWireless(SnapK_WirelessDeviceType deviceType)
        {
            // One WX request removes every device of the given kind.
            Exchange(new SnapPacket_WX { DeviceType = deviceType });
        }
    }
}
