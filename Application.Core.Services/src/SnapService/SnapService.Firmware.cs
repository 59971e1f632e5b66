using Application.Core.Domain.Device;
using Application.Core.Domain.Snap.Packets;

namespace Application.Core.Services
{
    /// <summary>
    /// Firmware update: code check, the image (version first, as FirmwareService reads it) into
    /// the Firmware memory area, swap, restart and the acceptance check after the restart.
    /// </summary>
    public partial class SnapService
    {
        public string GetFirmwareReferenceKey()
        {
            return GetDeviceInfo(DeviceInfo.FirmwareReferenceKey);
        }

        public bool CheckFirmwareCode(string code)
        {
            return Exchange(new SnapPacket_FC { Code = code }).Result;
        }

        public bool SendFirmware(byte[] firmwareData)
        {
            return WriteMemory(SnapMemoryArea.Firmware, 0, null, firmwareData);
        }

        public bool SwapFirmware()
        {
            return Exchange(new SnapPacket_FS()).Result;
        }

        public void ResetDevice()
        {
            Exchange(new SnapPacket_RS());
        }

        /// <summary>
        /// Null while the restarted device does not know yet; a device still restarting does not
        /// answer (TimeoutException).
        /// </summary>
        public bool? CheckFirmwareWasAccepted()
        {
            return Exchange(new SnapPacket_FA()).Result;
        }
    }
}
