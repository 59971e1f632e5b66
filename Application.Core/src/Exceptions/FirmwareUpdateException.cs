using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when a firmware update fails. WrongFirmwareCode is set when the device rejected the
    /// firmware code, NoMatchingFirmware when the firmware pack holds no file for the device.
    /// Both are false for a failed transfer or bank swap.
    /// </summary>
    public class FirmwareUpdateException : Exception
    {
        public bool WrongFirmwareCode { get; }
        public bool NoMatchingFirmware { get; }

        public FirmwareUpdateException() : this(false, false)
        {
        }

        public FirmwareUpdateException(bool wrongFirmwareCode, bool noMatchingFirmware)
            : base(wrongFirmwareCode ? "The device rejected the firmware code." : noMatchingFirmware ? "The firmware pack holds no firmware for the device." : "The firmware update failed.")
        {
            WrongFirmwareCode = wrongFirmwareCode;
            NoMatchingFirmware = noMatchingFirmware;
        }
    }
}
