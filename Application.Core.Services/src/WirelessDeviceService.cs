using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.Keypads.Models;
using Application.Core.Domain.WirelessDevices.MagneticContacts.Models;
using Application.Core.Domain.WirelessDevices.MotionDetectors.Models;
using Application.Core.Domain.WirelessDevices.RemoteControllers.Models;
using Application.Core.Domain.WirelessDevices.SmartTags.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// Wireless devices by serial number. The serial number is 32 bits, written as 8 hexadecimal
    /// digits; its highest byte is the model code, e.g. 0x01111111 is a PIR-30 detector.
    /// </summary>
    public class WirelessDeviceService : IWirelessDeviceService
    {
        /// <summary>
        /// Characters of a serial number as the user types it.
        /// </summary>
        public const int SerialNumberLength = 8;

        private const int ModelCodeShift = 24;

        private static readonly Dictionary<byte, Func<WirelessDevice>> Models = new Dictionary<byte, Func<WirelessDevice>>
        {
            { 0x01, () => new Pir30MotionDetector() },
            { 0x02, () => new Pircam30MotionDetector() },
            { 0x03, () => new Mc30MagneticContact() },
            { 0x04, () => new Kp3wKeypad() },
            { 0x05, () => new Kp4wKeypad() },
            { 0x06, () => new Rc30RemoteController() },
            { 0x07, () => new Stag30SmartTag() }
        };

        private readonly IDataContext _context;

        public WirelessDeviceService(IDataContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The model code of a serial number.
        /// </summary>
        public static byte GetModelCode(uint serialNumber)
        {
            return (byte)(serialNumber >> ModelCodeShift);
        }

        public WirelessDevice GetDeviceInstance(uint serialNumber, uint? sync = null, uint? resync = null)
        {
            if (!Models.TryGetValue(GetModelCode(serialNumber), out var create))
            {
                return null;
            }

            var device = create();
            device.SerialNumber = serialNumber;
            device.KeeloqCounter = new KeeloqCounter
            {
                Sync = sync ?? 0,
                Resync = resync ?? 0
            };
            return device;
        }

        /// <summary>
        /// Reads the hexadecimal serial number (spaces ignored); text that is not one gives 0.
        /// The field holds SerialNumberLength characters.
        /// </summary>
        public void TryGetDevice(string serialNumber, out uint wirelessSerialNumber, out int length)
        {
            length = SerialNumberLength;
            var text = (serialNumber ?? string.Empty).Replace(" ", string.Empty);
            if (text.Length > SerialNumberLength
                || !uint.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out wirelessSerialNumber))
            {
                wirelessSerialNumber = 0;
            }
        }

        /// <summary>
        /// The lowest wireless output id the open panel does not use yet; MissingFieldException
        /// when all are taken.
        /// </summary>
        public ushort GetOutputFirstEmptyLineNumber()
        {
            var device = _context.ObservableDevice;
            return (ushort)FreeNumber.GetFirst(device.Counts.WirelessOutputs, id => !device.WirelessOutputs.Any(o => o.Id == id));
        }

        public bool IsDetector(WirelessDevice device)
        {
            return device != null && (device.Type == WirelessDeviceType.Detector || device.Type == WirelessDeviceType.Pir30i);
        }

        public bool IsKeypad(WirelessDevice device)
        {
            return device != null && device.Type == WirelessDeviceType.Keypad;
        }

        /// <summary>
        /// Detectors and keypads take a zone.
        /// </summary>
        public bool IsInput(WirelessDevice device)
        {
            return IsDetector(device) || IsKeypad(device);
        }

        public bool IsOutput(WirelessDevice device)
        {
            return device != null && device.Type == WirelessDeviceType.OutputModule;
        }

        public bool IsSmartTag(WirelessDevice device)
        {
            return device != null && device.Type == WirelessDeviceType.SmartTag;
        }

        public bool IsRemoteController(WirelessDevice device)
        {
            return device != null && (device.Type == WirelessDeviceType.RFControlModule || device.Type == WirelessDeviceType.RemoteControl);
        }

        /// <summary>
        /// Detection listens to the radio of the device itself, so it needs a programmer cable;
        /// it is not offered through the server or a modem.
        /// </summary>
        public bool WirelessDeviceDetectionSupported(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.SpProg:
                case ConnectionType.GdProg:
                case ConnectionType.MiniProg:
                case ConnectionType.LxProg:
                    return true;
                default:
                    return false;
            }
        }
    }
}
