/*
 * Implemented by FirmwareService. Firmware travels as 8 hexadecimal digits and is shown dotted, so
 * 0x00030107 reads as 3.1.7.
 */
namespace Application.Core.Services
{
    /// <summary>
    /// Reads and compares firmware versions.
    /// </summary>
    public interface IFirmwareService
    {
        string GetFirmware(uint version);
        string ParseVersionNumber(string version);
        string GetFirmwareVersion(byte[] firmwareData);
        bool NotCompatible(string firmwareVersion, string minimumFirmwareVersion);
        string ToString(uint version);
    }
}
