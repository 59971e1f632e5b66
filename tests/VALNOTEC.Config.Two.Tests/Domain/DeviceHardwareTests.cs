/*
 * Checks how a connected device's raw identifiers are turned into hardware traits and matched to a
 * model, using a DeviceService built with its real collaborators. The product id packs family,
 * input, output and partition counts into its bytes. The version value carries a modem value ORed
 * with single-bit hardware flags. Model matching is checked through the numeric and hex-string
 * overloads, including when no model matches and when unsupported models are allowed. The last
 * test ties each model's support flags to the connection and control-panel pages its menu offers.
 */
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Factories;
using Application.Core.Services;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Domain
{
    public class DeviceHardwareTests
    {
        /// <summary>
        /// Single-bit hardware flags, ORed into the version value alongside the modem value; each
        /// bit is expected to surface as its own Has... property.
        /// </summary>
        private const uint Dtmf = 1 << 8;
        private const uint Rs232 = 1 << 10;
        private const uint Ringer = 1 << 11;
        private const uint PlatformC = 1 << 12;

        private readonly DeviceService _deviceService;

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own DataContext and service
        /// graph; one BinarySerializeService is shared by the memory map service and the device
        /// service.
        /// </summary>
        public DeviceHardwareTests()
        {
            var context = new DataContext();
            var binarySerializeService = new BinarySerializeService();
            var crcService = new CrcService();
            var cryptographyService = new CryptographyService();
            _deviceService = new DeviceService(new WirelessDeviceService(context),
                new MemoryMapService(binarySerializeService, cryptographyService, crcService), binarySerializeService, new SmartDeviceService(context));
        }

        [Fact]
        public void TheIdentifiersOfAConnectedDeviceAreDecodedIntoItsHardwareTraits()
        {
            // Read byte by byte, the product id gives 0x01 as LX, then 0x09 inputs, 0x03 outputs
            // and 0x02 partitions. The third argument 1 turns DownloadingEnabled on; the bare
            // device below passes 2 and gets it off.
            var hardware = new DeviceHardware(0x01090302, (uint)DeviceModem.QUECTEL_MODEM | Dtmf | Rs232 | Ringer | PlatformC, 1, 0x400000);

            Assert.Equal((DeviceFamily.LX, 9, 3, 2), (hardware.Family, hardware.Inputs, hardware.Outputs, hardware.Partitions));
            Assert.Equal(DeviceModem.QUECTEL_MODEM, hardware.Modem);
            Assert.True(hardware.HasDTMF && hardware.HasRS232 && hardware.HasRingerModule && hardware.HasPlatformCBasedModule);
            // No dialer bit is set in the version value, so HasDialer stays false even with every
            // other flag present.
            Assert.False(hardware.HasDialer);
            Assert.True(hardware.DownloadingEnabled);
            Assert.Equal(0x400000u, hardware.FlashSize);

            // 0x06100408 reads as CP with 0x10 = 16 inputs, 4 outputs and 8 partitions; a zero
            // version value clears every flag.
            var bare = new DeviceHardware(0x06100408, 0, 2, 0);
            Assert.Equal((DeviceFamily.CP, 16, 4, 8), (bare.Family, bare.Inputs, bare.Outputs, bare.Partitions));
            Assert.False(bare.HasDTMF || bare.HasDialer || bare.HasRS232 || bare.HasRingerModule || bare.HasPlatformCBasedModule || bare.DownloadingEnabled);
        }

        [Fact]
        public void AConnectedDeviceIsMatchedToTheModelWhoseHardwareRuleItMeets()
        {
            // The panels differ only in the product id: 8 inputs and 2 outputs give CPX200NB, 16
            // and 4 with 4 partitions give CPX230NWB, 16 and 4 with 8 partitions give CPX300W.
            Assert.Equal(DeviceType.CPX200NB, Model(0x06080204, 0));
            Assert.Equal(DeviceType.CPX230NWB, Model(0x06100404, 0));
            Assert.Equal(DeviceType.CPX300W, Model(0x06100408, 0));

            // The same LX product id maps to different models by modem and flags: only the modem
            // separates EPX400 from EPX400A20CU, and RS232 with the Quectel modem gives EPX400XC.
            Assert.Equal(DeviceType.EPX400, Model(0x01090302, (uint)DeviceModem.UBLOX_MODEM | Dtmf | Ringer | PlatformC));
            Assert.Equal(DeviceType.EPX400XC, Model(0x01090302, (uint)DeviceModem.QUECTEL_MODEM | Dtmf | Rs232 | Ringer | PlatformC));
            Assert.Equal(DeviceType.EPX400A20CU, Model(0x01090302, (uint)DeviceModem.TELIT_MODEM | Dtmf | Ringer | PlatformC));
            // The soft-module value 1 is required here; with 0, the same identifiers match
            // nothing, as the next test shows.
            Assert.Equal(DeviceType.LX400XC, Model(0x01090302, (uint)DeviceModem.CINTERION_MODEM | Dtmf | Rs232 | Ringer | PlatformC, 1));
            // With only the DTMF and platform-C flags, the family byte and the counts decide: 0x03
            // gives PX200NB, while LX ids with 9/2, 4/2, 4/4 and 8/8 inputs/outputs give LX20B,
            // LX2NB, LX3NB and LX30B.
            Assert.Equal(DeviceType.LX20B, Model(0x01090202, Dtmf | PlatformC));
            Assert.Equal(DeviceType.PX200NB, Model(0x03090202, Dtmf | PlatformC));
            Assert.Equal(DeviceType.LX2NB, Model(0x01040202, Dtmf | PlatformC));
            Assert.Equal(DeviceType.LX3NB, Model(0x01040402, Dtmf | PlatformC));
            Assert.Equal(DeviceType.LX30B, Model(0x01080802, Dtmf | PlatformC));
            Assert.Equal(DeviceType.WX2NB, Model(0x01040102, (uint)DeviceModem.ESPRESSIF_MODEM));

            // Each lookup returns a fresh device object rather than a shared one.
            var first = _deviceService.GetDeviceUsingBasicInfo(0x06100404, 0, 0, 0);
            var second = _deviceService.GetDeviceUsingBasicInfo(0x06100404, 0, 0, 0);
            Assert.NotSame(first, second);
            // The string overload reads each argument as hex text, so "06100404" resolves like
            // 0x06100404.
            Assert.Equal(DeviceType.CPX230NWB, _deviceService.GetDeviceUsingBasicInfo("06100404", "0", "0", "0").Type);
        }

        [Fact]
        public void ADeviceThatMeetsNoSupportedModelIsNotRecognised()
        {
            // Each of these misses a rule on one field: Cinterion LX needs soft-module 1, Quectel
            // without RS232 is no model, 6 partitions fit no panel, and family byte 0x09 matches
            // nothing.
            Assert.Equal(DeviceType.None, Model(0x01090302, (uint)DeviceModem.CINTERION_MODEM | Dtmf | Rs232 | Ringer | PlatformC, 0));
            Assert.Equal(DeviceType.None, Model(0x01090302, (uint)DeviceModem.QUECTEL_MODEM | Dtmf | Ringer | PlatformC));
            Assert.Equal(DeviceType.None, Model(0x06100406, 0));
            Assert.Equal(DeviceType.None, Model(0x09100404, 0));
            // Passing true still yields null when no model rule matches; text that isn't hex also
            // gives null rather than an exception.
            Assert.Null(_deviceService.GetDeviceUsingBasicInfo(0x09100404, 0, 0, 0, true));
            Assert.Null(_deviceService.GetDeviceUsingBasicInfo("not hex", "0", "0", "0"));

            // An LX id with no flags maps to None in the numeric type lookup, yet to LX10 when
            // true is passed, and the string type lookup returns LX10 too.
            Assert.Equal(DeviceType.None, Model(0x01090202, 0));
            Assert.Equal(DeviceType.LX10, _deviceService.GetDeviceUsingBasicInfo(0x01090202, 0, 0, 0, true).Type);
            Assert.Equal(DeviceType.LX10, _deviceService.GetDeviceTypeUsingBasicInfo("01090202", "0", "0", "0"));
            // A null argument in the string overload gives None instead of an exception.
            Assert.Equal(DeviceType.None, _deviceService.GetDeviceTypeUsingBasicInfo("06100404", null, "0", "0"));
        }

        [Fact]
        public void TheFeaturesAModelSupportsMatchThePagesItsMenuOffers()
        {
            // Connection pages of each model's left menu: Ethernet, Wi-Fi, cellular network and SMS mode;
            // users, zones and the smart home belong to the control panels.
            Assert.Equal((false, false, true, true), Channels(DeviceType.CPX200NB));
            Assert.Equal((false, false, true, true), Channels(DeviceType.CPX230NWB));
            Assert.Equal((true, true, true, true), Channels(DeviceType.CPX300W));
            Assert.Equal((true, false, true, true), Channels(DeviceType.EPX400));
            Assert.Equal((true, false, true, true), Channels(DeviceType.EPX400XC));
            Assert.Equal((true, false, true, true), Channels(DeviceType.EPX400A20CU));
            Assert.Equal((false, false, true, true), Channels(DeviceType.LX20B));
            Assert.Equal((false, false, true, true), Channels(DeviceType.LX2NB));
            Assert.Equal((false, false, true, true), Channels(DeviceType.LX30B));
            Assert.Equal((false, false, true, true), Channels(DeviceType.LX3NB));
            Assert.Equal((false, false, true, true), Channels(DeviceType.PX200NB));
            Assert.Equal((false, true, false, false), Channels(DeviceType.WX2NB));

            // Unsupported models are skipped; among the rest, users and wireless devices belong
            // exactly to the three CPX panels, smart-home setup to CPX300W alone and NoGsm to
            // WX2NB alone.
            foreach (var device in DeviceFactory.AllDevices)
            {
                if (!device.Supported)
                {
                    continue;
                }

                var support = device.Properties.Support;
                var isPanel = device.Type == DeviceType.CPX200NB || device.Type == DeviceType.CPX230NWB || device.Type == DeviceType.CPX300W;
                Assert.Equal(isPanel, support.Users);
                Assert.Equal(isPanel, support.WirelessDevice);
                Assert.Equal(device.Type == DeviceType.CPX300W, support.SmartHomeConfiguration);
                Assert.Equal(device.Type == DeviceType.WX2NB, support.NoGsm);
            }
        }

        /// <summary>
        /// Fixes the fourth argument at 0x200000, so only the id, the version value and the soft
        /// modules vary between cases.
        /// </summary>
        private DeviceType Model(uint productId, uint productVersion, uint softModules = 0)
        {
            return _deviceService.GetDeviceTypeUsingBasicInfo(productId, productVersion, softModules, 0x200000);
        }

        /// <summary>
        /// Returns the blank device's flags in the order Ethernet, Wi-Fi, cellular network, SMS
        /// mode, matching the tuples asserted above.
        /// </summary>
        private static (bool, bool, bool, bool) Channels(DeviceType type)
        {
            var support = DeviceFactory.GetBlankDevice(type).Properties.Support;
            return (support.Ethernet, support.Wifi, support.CellularNetwork, support.SmsMode);
        }
    }
}
