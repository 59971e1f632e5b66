using Application.Core.Domain.Connection;
using Application.Core.Domain.WirelessDevices;

namespace Application.Core.Services
{
    /// <summary>
    /// Recognises wireless devices by their serial number and tells what kind each one is.
    /// </summary>
    public interface IWirelessDeviceService
    {
        /// <summary>
        /// Returns a new device of the model the serial number belongs to, or null when no model
        /// matches.
        /// </summary>
        WirelessDevice GetDeviceInstance(uint serialNumber, uint? sync = null, uint? resync = null);

        /// <summary>
        /// Decodes a serial number as typed by the user; the length is the number of characters the
        /// field may hold for that device.
        /// </summary>
        void TryGetDevice(string serialNumber, out uint wirelessSerialNumber, out int length);

        ushort GetOutputFirstEmptyLineNumber();
        bool IsDetector(WirelessDevice device);
        bool IsKeypad(WirelessDevice device);
        bool IsInput(WirelessDevice device);
        bool IsOutput(WirelessDevice device);
        bool IsSmartTag(WirelessDevice device);
        bool IsRemoteController(WirelessDevice device);
        bool WirelessDeviceDetectionSupported(ConnectionType connectionType);
    }
}
