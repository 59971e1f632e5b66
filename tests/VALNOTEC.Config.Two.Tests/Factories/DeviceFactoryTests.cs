/*
 * Checks DeviceFactory's blank devices: each supported type yields its concrete model class with
 * fixed counts and empty collections, and each call yields a separate instance. It pins the
 * supported set to exactly thirteen types. Unsupported types are built only when the caller passes
 * true, while None and CPX200N are refused either way.
 */
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Device.CpxDevice.Models;
using Application.Core.Domain.Device.Transmitters.EpxDevices.Models;
using Application.Core.Domain.Device.Transmitters.PxDevices.Models;
using Application.Core.Domain.Device.Transmitters.WxDevices.Models;
using Application.Core.Domain.Users;
using Application.Core.Exceptions;
using Application.Core.Factories;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Factories
{
    public class DeviceFactoryTests
    {
        [Fact]
        public void ABlankDeviceOfEachFamilyHasItsModelTypeAndCountsAndStartsEmpty()
        {
            var cpx200 = Assert.IsType<Cpx200nb>(DeviceFactory.GetBlankDevice(DeviceType.CPX200NB));
            var cpx230 = Assert.IsType<Cpx230nwb>(DeviceFactory.GetBlankDevice(DeviceType.CPX230NWB));
            var cpx300 = Assert.IsType<Cpx300w>(DeviceFactory.GetBlankDevice(DeviceType.CPX300W));
            // The tuples read zones, wired inputs, wireless outputs, partitions and users; CPX300W
            // doubles CPX230NWB in every field except wired inputs.
            Assert.Equal((32, 16, 8, 4, 32), (cpx230.Counts.Zones, cpx230.Counts.WiredInputs, cpx230.Counts.WirelessOutputs, cpx230.Counts.Partitions, cpx230.Counts.Users));
            Assert.Equal((64, 16, 16, 8, 64), (cpx300.Counts.Zones, cpx300.Counts.WiredInputs, cpx300.Counts.WirelessOutputs, cpx300.Counts.Partitions, cpx300.Counts.Users));
            Assert.Equal(4, cpx200.Counts.Partitions);
            Assert.Empty(cpx230.Users);
            Assert.Empty(cpx230.Partitions);
            Assert.Empty(cpx230.WirelessInputs);
            // A blank panel carries no config object at all, not an empty one.
            Assert.Null(cpx230.Config);

            var epx = Assert.IsType<Epx400>(DeviceFactory.GetBlankDevice(DeviceType.EPX400));
            var px = Assert.IsType<Px200nb>(DeviceFactory.GetBlankDevice(DeviceType.PX200NB));
            var wx = Assert.IsType<Wx2nb>(DeviceFactory.GetBlankDevice(DeviceType.WX2NB));
            // Transmitters implement ITransmitterDevice and not ICpxDevice, so code that branches
            // on the panel interface leaves them out.
            Assert.IsAssignableFrom<ITransmitterDevice>(epx);
            Assert.False(epx is ICpxDevice);
            Assert.Equal((9, 3, 2), (epx.Counts.WiredInputs, epx.Counts.WiredOutputs, epx.Counts.Partitions));
            Assert.Equal((9, 2, 2), (px.Counts.WiredInputs, px.Counts.WiredOutputs, px.Counts.Partitions));
            Assert.Equal((4, 1, 2), (wx.Counts.WiredInputs, wx.Counts.WiredOutputs, wx.Counts.Partitions));
            Assert.Empty(epx.WiredInputs);

            // Adding a user to one blank device leaves the next blank device empty, so each call
            // builds new collections.
            cpx230.Users.Add(new User { Id = 1, Code = "2580" });
            Assert.Empty(((ICpxDevice)DeviceFactory.GetBlankDevice(DeviceType.CPX230NWB)).Users);

            var supported = new[]
            {
                DeviceType.CPX200NB, DeviceType.CPX230NWB, DeviceType.CPX300W, DeviceType.EPX400, DeviceType.EPX400XC,
                DeviceType.EPX400A20CU, DeviceType.LX400XC, DeviceType.PX200NB, DeviceType.LX20B, DeviceType.LX2NB,
                DeviceType.LX30B, DeviceType.LX3NB, DeviceType.WX2NB
            };
            // Both sides are sorted, so only the set matters and not the order of AllDevices;
            // adding or dropping a supported model fails this line.
            Assert.Equal(supported.OrderBy(t => t), DeviceFactory.AllDevices.Where(d => d.Supported).Select(d => d.Type).OrderBy(t => t));
            foreach (var type in supported)
            {
                var device = DeviceFactory.GetBlankDevice(type);
                Assert.Equal(type, device.Type);
                // The type name is the failure message, so a model with zero inputs or partitions
                // is named in the output.
                Assert.True(device.Counts.WiredInputs > 0 && device.Counts.Partitions > 0, type.ToString());
            }
        }

        [Fact]
        public void AnUnsupportedModelIsGivenOnlyWhenAskedForAndAnUnknownTypeNever()
        {
            // LX10 and ActiveGuard throw NotSupportedDeviceException by default and are built only
            // when the second argument is true.
            Assert.Throws<NotSupportedDeviceException>(() => DeviceFactory.GetBlankDevice(DeviceType.LX10));
            Assert.Throws<NotSupportedDeviceException>(() => DeviceFactory.GetBlankDevice(DeviceType.ActiveGuard));
            Assert.Equal(DeviceType.LX10, DeviceFactory.GetBlankDevice(DeviceType.LX10, true).Type);
            Assert.Equal(DeviceType.ActiveGuard, DeviceFactory.GetBlankDevice(DeviceType.ActiveGuard, true).Type);

            // None and CPX200N throw even with true, so that flag does not open every enum value.
            Assert.Throws<NotSupportedDeviceException>(() => DeviceFactory.GetBlankDevice(DeviceType.None, true));
            Assert.Throws<NotSupportedDeviceException>(() => DeviceFactory.GetBlankDevice(DeviceType.CPX200N, true));
        }
    }
}
