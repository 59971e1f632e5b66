/*
 * Tests the EMI file format with the services wired by hand rather than through a desktop start.
 * Each file is built by EmiService.Serialize from an EmiConfigInputModel holding a memory-map
 * Config, radio devices, users and, where given, a smart-home configuration, and is read back with
 * Deserialize. The result is checked as raw data (type, parameters, ExtraData) and as a panel
 * built from it by DeviceService.CreateNewDevice with a chosen authorization type. Changed,
 * truncated and foreign byte arrays must be refused with the expected exceptions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Emi;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.MotionDetectors.Models;
using Application.Core.Exceptions;
using Application.Core.Factories;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Actions.Types.ZWave;
using Application.Core.Jallanor.Domain.Configuration;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Models.Emi;
using Application.Core.Services;
using MvvmCross.IoC;
using VALNOTEC.Config.Two.Core.Services;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Services
{
    using Config = Application.Core.Domain.MemoryMap.Config;

    [Collection("Mvx")]
    public class EmiServiceTests
    {
        private readonly MemoryMapService _memoryMapService;
        private readonly WirelessDeviceService _wirelessDeviceService;
        private readonly DeviceService _deviceService;
        private readonly EmiService _emiService;

        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own DataContext,
        /// registered as the IDataContext singleton, and its own service graph. The services that
        /// need a context all receive this same instance.
        /// </summary>
        public EmiServiceTests()
        {
            var context = new DataContext();
            MvxIoCProvider.Initialize().RegisterSingleton<IDataContext>(context);
            var crcService = new CrcService();
            var cryptographyService = new CryptographyService();
            var binarySerializeService = new BinarySerializeService();
            var smartDeviceService = new SmartDeviceService(context);
            _memoryMapService = new MemoryMapService(binarySerializeService, cryptographyService, crcService);
            _wirelessDeviceService = new WirelessDeviceService(context);
            // DeviceService and EmiService get the very MemoryMapService and WirelessDeviceService
            // instances that the tests use to read parameters and build radio devices.
            _deviceService = new DeviceService(_wirelessDeviceService, _memoryMapService, binarySerializeService, smartDeviceService);
            _emiService = new EmiService(_memoryMapService, binarySerializeService, cryptographyService, _wirelessDeviceService,
                smartDeviceService, new UserService(context, crcService, cryptographyService), crcService);
        }

        [Fact]
        public void APanelFileWithTheDefaultServiceCodeOpensAsTheSavedPanelWithItsDevicesAndUsers()
        {
            var panel = DeviceFactory.GetBlankDevice(DeviceType.CPX230NWB);
            // Both access codes are left at Constants.DefaultCpxCode, which still reads back as
            // that default after the round trip; the next test uses other codes.
            var config = PanelConfig(DeviceType.CPX230NWB, Constants.DefaultCpxCode, Constants.DefaultCpxCode);
            var user = new User
            {
                Id = 1,
                Name = "Anna",
                Category = UserCategoryType.User,
                Code = "2580",
                Partitions = new Dictionary<int, byte> { { 0, 3 }, { 2, 1 } }
            };

            // UseBasicUsers and HasJsonConfiguration are taken from the blank device's support
            // flags, so the file follows what this model supports.
            var file = _emiService.Serialize(new EmiConfigInputModel
            {
                Type = panel.Type.ToString(),
                Firmware = string.Empty,
                SerialNumber = string.Empty,
                Config = config,
                UseBasicUsers = panel.Properties.Support.UserOldSnapCommands,
                HasJsonConfiguration = panel.Properties.Support.EmiJsonConfiguration,
                WirelessDevices = new List<WirelessDevice>
                {
                    Radio(0x010000A7, 3, 7, 9),
                    Radio(0x06000042, 0, 1, 2),
                    new WirelessDevice { SerialNumber = 0x7F000001, Number = 4, KeeloqCounter = new KeeloqCounter() }
                },
                SmartDevices = new List<SmartDevice>(),
                Users = new List<User> { UserFactory.GetAdministrator(panel.Counts.Partitions, 4), user }
            });

            var opened = _emiService.Deserialize(file);
            Assert.Equal("CPX230NWB", opened.Type);
            Assert.Equal(DeviceType.CPX230NWB, _deviceService.GetDeviceType(opened.Config));
            Assert.Equal(Constants.DefaultCpxCode, _memoryMapService.GetParam<CpxServiceCode>(opened.Config).Value);

            // The panel built from the file carries the authorization type passed in, here Admin.
            var device = Assert.IsAssignableFrom<ICpxDevice>(_deviceService.CreateNewDevice(opened, AuthorizationType.Admin, true));
            Assert.Equal(DeviceType.CPX230NWB, device.Type);
            Assert.Equal(AuthorizationType.Admin, device.AuthorizationType);

            var zone = Assert.Single(device.WirelessInputs);
            Assert.IsType<Pir30MotionDetector>(zone.WirelessDevice);
            Assert.Equal(0x010000A7u, zone.WirelessDevice.SerialNumber);
            Assert.Equal(3u, zone.WirelessDevice.Number);
            // The sync and resync values given to Radio survive the file, so each device's Keeloq
            // counter is stored with it.
            Assert.Equal((7u, 9u), (zone.WirelessDevice.KeeloqCounter.Sync, zone.WirelessDevice.KeeloqCounter.Resync));
            Assert.Equal(0x06000042u, Assert.Single(device.RemoteControllers).WirelessDevice.SerialNumber);

            Assert.Equal(new byte[] { 0, 1 }, device.Users.Select(u => u.Id).OrderBy(id => id));
            var restoredUser = device.Users.Single(u => u.Id == 1);
            Assert.Equal(("Anna", "2580", UserCategoryType.User), (restoredUser.Name, restoredUser.Code, restoredUser.Category));
            // Partitions are compared sorted by key, so dictionary order does not matter.
            Assert.Equal(user.Partitions.OrderBy(p => p.Key), restoredUser.Partitions.OrderBy(p => p.Key));
            Assert.Equal("1234", device.Users.Single(u => u.Id == 0).Code);
        }

        [Fact]
        public void APanelFileWithAnAccessCodeKeepsItsCodesUnreadableAndReadsBackWithItsUsersAndSmartHomeRules()
        {
            var panel = DeviceFactory.GetBlankDevice(DeviceType.CPX300W);
            // Codes that differ from the default make this file differ from the previous test's
            // file.
            var config = PanelConfig(DeviceType.CPX300W, "246813", "135792");
            var rule = new JallanorRule
            {
                Name = "Night",
                Events = new List<JallanorEvent> { new ZoneEvent { Name = "ALARM_BEGIN", Detail = "12" } },
                Actions = new List<JallanorAction> { new ZWaveActionSwitch { Node = 5, TurnOn = true } }
            };

            var file = _emiService.Serialize(new EmiConfigInputModel
            {
                Type = panel.Type.ToString(),
                Config = config,
                UseBasicUsers = panel.Properties.Support.UserOldSnapCommands,
                HasJsonConfiguration = panel.Properties.Support.EmiJsonConfiguration,
                WirelessDevices = new List<WirelessDevice>(),
                Users = new List<User>
                {
                    new User { Id = 7, Name = "Zofia Łęcka", Category = UserCategoryType.Admin, Code = "9753", Partitions = new Dictionary<int, byte> { { 6, 2 } } }
                },
                SmartHomeConfiguration = new SmartHomeConfiguration { Rules = new List<IJallanorRule> { rule } }
            });

            // Reading the file bytes as ASCII finds neither code, so the codes are not stored as
            // plain text, yet Deserialize below returns both unchanged.
            Assert.DoesNotContain("246813", Encoding.ASCII.GetString(file));
            Assert.DoesNotContain("135792", Encoding.ASCII.GetString(file));

            var opened = _emiService.Deserialize(file);
            var serviceCode = _memoryMapService.GetParam<CpxServiceCode>(opened.Config).Value;
            var installerCode = _memoryMapService.GetParam<CpxInstallerCode>(opened.Config).Value;
            Assert.NotEqual(Constants.DefaultCpxCode, serviceCode);
            Assert.Equal("246813", serviceCode);
            Assert.Equal("135792", installerCode);

            // ExtraData holds the users and the JSON configuration. The name with non-ASCII
            // letters and the entry for partition 6 with value 2 must come back exactly.
            var user = Assert.Single(opened.ExtraData.Users);
            Assert.Equal((7, "Zofia Łęcka", "9753", UserCategoryType.Admin), (user.Id, user.Name, user.Code, user.Category));
            Assert.Equal((byte)2, user.Partitions[6]);
            // The rule is compared through its Equals, both in ExtraData and on the panel created
            // with Installer authorization.
            Assert.True(rule.Equals(Assert.Single(opened.ExtraData.JsonConfiguration.SmartHomeConfiguration.Rules)));

            var device = Assert.IsAssignableFrom<ICpxDevice>(_deviceService.CreateNewDevice(opened, AuthorizationType.Installer, true));
            Assert.Equal(AuthorizationType.Installer, device.AuthorizationType);
            Assert.Equal("9753", Assert.Single(device.Users).Code);
            Assert.True(rule.Equals(Assert.Single(device.SmartHomeConfiguration.Rules)));
        }

        [Fact]
        public void AChangedOrForeignFileIsRefusedAndATransmitterFileHasNoPanelData()
        {
            var config = new Config();
            _memoryMapService.SetParam<CpxDeviceType>(config, (uint)DeviceType.EPX400);
            // A transmitter file carries only a Config plus type, firmware and serial number
            // strings, with no devices, users or smart-home data, and ExtraData comes back null.
            var file = _emiService.Serialize(new EmiConfigInputModel { Type = "EPX400", Firmware = "1.02", SerialNumber = "00A1B2C3", Config = config });

            var opened = _emiService.Deserialize(file);
            Assert.Equal(("EPX400", "1.02", "00A1B2C3"), (opened.Type, opened.Firmware, opened.SerialNumber));
            Assert.Equal(DeviceType.EPX400, _deviceService.GetDeviceType(opened.Config));
            Assert.Null(opened.ExtraData);

            var changedContent = (byte[])file.Clone();
            // Flipping one bit at offset 8 and the high bit at offset 4 both end in
            // WrongCrcException, so the check notices a change in either place.
            changedContent[8] ^= 0x01;
            Assert.Throws<WrongCrcException>(() => _emiService.Deserialize(changedContent));

            var changedCrc = (byte[])file.Clone();
            changedCrc[4] ^= 0x80;
            Assert.Throws<WrongCrcException>(() => _emiService.Deserialize(changedCrc));

            // A memory image from MemoryMapService.Serialize, the first five bytes of a valid
            // file, and a file whose byte 3 is set to 2 are refused as InvalidDataException, not
            // as a CRC error.
            Assert.Throws<InvalidDataException>(() => _emiService.Deserialize(_memoryMapService.Serialize(config)));
            Assert.Throws<InvalidDataException>(() => _emiService.Deserialize(file.Take(5).ToArray()));
            var otherVersion = (byte[])file.Clone();
            otherVersion[3] = 2;
            Assert.Throws<InvalidDataException>(() => _emiService.Deserialize(otherVersion));
        }

        /// <summary>
        /// Builds a Config holding the device type parameter, from which GetDeviceType reads the
        /// type back, and both access codes.
        /// </summary>
        private Config PanelConfig(DeviceType type, string serviceCode, string installerCode)
        {
            var config = new Config();
            _memoryMapService.SetParam<CpxDeviceType>(config, (uint)type);
            _memoryMapService.SetParam<CpxServiceCode>(config, serviceCode);
            _memoryMapService.SetParam<CpxInstallerCode>(config, installerCode);
            return config;
        }

        /// <summary>
        /// Gets the model for the serial number with the given Keeloq sync and resync values, then
        /// sets its Number, which reads back after opening.
        /// </summary>
        private WirelessDevice Radio(uint serialNumber, uint number, uint sync, uint resync)
        {
            var device = _wirelessDeviceService.GetDeviceInstance(serialNumber, sync, resync);
            device.Number = number;
            return device;
        }
    }
}
