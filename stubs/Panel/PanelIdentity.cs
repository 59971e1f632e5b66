// Stands in for the device: the identifiers a simulated control panel or transmitter reports
// (DI), chosen per model so that the model's own hardware rule recognises them.
using System.Collections.Generic;
using Application.Core.Domain.Device;

namespace Panel
{
    internal static class PanelIdentity
    {
        private const uint Dtmf = 1 << 8;
        private const uint Rs232 = 1 << 10;
        private const uint Ringer = 1 << 11;
        private const uint PlatformC = 1 << 12;

        /// <summary>
        /// Product id, product version and soft modules of each supported model.
        /// </summary>
        private static readonly Dictionary<DeviceType, uint[]> Identifiers = new Dictionary<DeviceType, uint[]>
        {
            { DeviceType.CPX200NB, new uint[] { 0x06080204, 0, 1 } },
            { DeviceType.CPX230NWB, new uint[] { 0x06100404, 0, 1 } },
            { DeviceType.CPX300W, new uint[] { 0x06100408, 0, 1 } },
            { DeviceType.EPX400, new uint[] { 0x01090302, (uint)DeviceModem.UBLOX_MODEM | Dtmf | Ringer | PlatformC, 1 } },
            { DeviceType.EPX400XC, new uint[] { 0x01090302, (uint)DeviceModem.QUECTEL_MODEM | Dtmf | Rs232 | Ringer | PlatformC, 1 } },
            { DeviceType.EPX400A20CU, new uint[] { 0x01090302, (uint)DeviceModem.TELIT_MODEM | Dtmf | Ringer | PlatformC, 1 } },
            { DeviceType.LX400XC, new uint[] { 0x01090302, (uint)DeviceModem.CINTERION_MODEM | Dtmf | Rs232 | Ringer | PlatformC, 1 } },
            { DeviceType.LX20B, new uint[] { 0x01090202, Dtmf | PlatformC, 1 } },
            { DeviceType.LX2NB, new uint[] { 0x01040202, Dtmf | PlatformC, 1 } },
            { DeviceType.LX3NB, new uint[] { 0x01040402, Dtmf | PlatformC, 1 } },
            { DeviceType.LX30B, new uint[] { 0x01080802, Dtmf | PlatformC, 1 } },
            { DeviceType.PX200NB, new uint[] { 0x03090202, Dtmf | PlatformC, 1 } },
            { DeviceType.WX2NB, new uint[] { 0x01040102, (uint)DeviceModem.ESPRESSIF_MODEM, 1 } },
        };

        public static uint[] Of(DeviceType model)
        {
            return Identifiers[model];
        }
    }
}
