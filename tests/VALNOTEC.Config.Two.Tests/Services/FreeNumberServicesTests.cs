/*
 * Tests how the partition, user and wireless-device services pick the lowest free number, and how
 * typed serial numbers become device models. The services read the panel through a DataContext
 * whose ObservableDevice wraps a blank CPX230NWB, so each change the tests make to its lists is
 * seen on the next call. When every number up to the model's count is taken, these services throw
 * MissingFieldException.
 */
using System;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.MotionDetectors.Models;
using Application.Core.Domain.WirelessDevices.RemoteControllers.Models;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Services
{
    public class FreeNumberServicesTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test begins with its own blank panel and
        /// context.
        /// </summary>
        private readonly IObservableDevice _panel = ObservableDeviceFactory.Create(DeviceFactory.GetBlankDevice(DeviceType.CPX230NWB), new MonitoringEventGroupsModel());
        private readonly DataContext _context = new DataContext();

        public FreeNumberServicesTests()
        {
            _context.ObservableDevice = _panel;
        }

        [Fact]
        public void ANewPartitionTakesTheLowestFreeNumberAndNoneIsLeftWhenAllAreTaken()
        {
            var service = new PartitionService(_context);
            Assert.Equal(0, service.GetFirstIndex());

            foreach (var id in new[] { 0, 1, 3 })
            {
                _panel.Partitions.Add(PartitionFactory.GetPartition(id));
            }

            // With 0, 1 and 3 taken, the lowest gap is 2. After 2 is added, all four partitions of
            // this model are taken and the call throws.
            Assert.Equal(2, service.GetFirstIndex());
            _panel.Partitions.Add(PartitionFactory.GetPartition(service.GetFirstIndex()));
            Assert.Throws<MissingFieldException>(() => service.GetFirstIndex());

            _panel.Partitions.Remove(_panel.Partitions.Single(p => p.Id == 1));
            // Removing partition 1 makes 1 the answer again, so freed gaps are reused.
            Assert.Equal(1, service.GetFirstIndex());
        }

        [Fact]
        public void ANewUserTakesTheLowestFreeNumberUpToTheModelsUserCount()
        {
            var service = new UserService(_context, new CrcService(), new CryptographyService());
            _panel.Users.Add(UserFactory.GetAdministrator(_panel.Counts.Partitions, 4));
            Assert.Equal(1, service.GetFirstIndex());

            // The loop fills every user slot by asking for the lowest free id each time. GetUser
            // gets the codes already in use, and the distinct checks below show that every new
            // code differs from them.
            while (_panel.Users.Count < _panel.Counts.Users)
            {
                var id = service.GetFirstIndex();
                _panel.Users.Add(UserFactory.GetUser(id, _panel.Users.Select(u => u.Code), 4));
            }

            Assert.Equal(_panel.Counts.Users, _panel.Users.Select(u => u.Id).Distinct().Count());
            Assert.Equal(_panel.Counts.Users, _panel.Users.Select(u => u.Code).Distinct().Count());
            Assert.Throws<MissingFieldException>(() => service.GetFirstIndex());

            // Freeing id 17 in a full list makes 17 the next free id.
            _panel.Users.Remove(_panel.Users.Single(u => u.Id == 17));
            Assert.Equal(17, service.GetFirstIndex());
        }

        [Fact]
        public void AWirelessOutputTakesTheLowestFreeOutputNumberAndNoneIsLeftWhenAllAreTaken()
        {
            var service = new WirelessDeviceService(_context);
            // Every output number below the model's count is taken except 5, so 5 is the only free
            // one.
            for (ushort id = 0; id < _panel.Counts.WirelessOutputs; id++)
            {
                if (id != 5)
                {
                    _panel.WirelessOutputs.Add(new WirelessOutput { Id = id });
                }
            }

            Assert.Equal(5, service.GetOutputFirstEmptyLineNumber());
            _panel.WirelessOutputs.Add(new WirelessOutput { Id = service.GetOutputFirstEmptyLineNumber() });
            Assert.Throws<MissingFieldException>(() => service.GetOutputFirstEmptyLineNumber());
        }

        [Fact]
        public void ATypedSerialNumberGivesItsModelAndAnUnknownOneGivesNoDevice()
        {
            var service = new WirelessDeviceService(_context);

            // The space in the typed text is accepted: "0100 00A7" parses to 0x010000A7, and the
            // reported length equals SerialNumberLength.
            service.TryGetDevice("0100 00A7", out var serialNumber, out var length);
            Assert.Equal(0x010000A7u, serialNumber);
            Assert.Equal(WirelessDeviceService.SerialNumberLength, length);

            // A null sync and a resync of 255 are accepted, and the resync reaches the Keeloq
            // counter unchanged.
            var detector = Assert.IsType<Pir30MotionDetector>(service.GetDeviceInstance(serialNumber, null, 255));
            Assert.Equal(0x010000A7u, detector.SerialNumber);
            Assert.Equal(255u, detector.KeeloqCounter.Resync);
            Assert.True(service.IsInput(detector));
            Assert.True(detector.AvailableDevices.Contains(DeviceType.CPX230NWB));

            Assert.True(service.IsKeypad(service.GetDeviceInstance(0x04000001)));
            Assert.True(service.IsRemoteController(Assert.IsType<Rc30RemoteController>(service.GetDeviceInstance(0x06000001))));
            Assert.False(service.IsInput(service.GetDeviceInstance(0x06000001)));
            Assert.Null(service.GetDeviceInstance(0x7F000001));

            // A non-hex digit, ten digits and null each leave the serial number at 0; only the out
            // value is checked.
            service.TryGetDevice("01G00000", out serialNumber, out _);
            Assert.Equal(0u, serialNumber);
            service.TryGetDevice("0100000001", out serialNumber, out _);
            Assert.Equal(0u, serialNumber);
            service.TryGetDevice(null, out serialNumber, out _);
            Assert.Equal(0u, serialNumber);
        }
    }
}
