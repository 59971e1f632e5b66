/*
 * Checks that IpUtils.GetIpType reads real addresses as Static and the zero address, empty text or
 * null as DHCP, and that IsDhcp holds only for DHCP.
 */
using Application.Core.Domain.Monitoring;
using Application.Core.Utils;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Utils
{
    public class IpUtilsTests
    {
        [Fact]
        public void AStoredAddressMeansAStaticIpAndNoAddressMeansDhcp()
        {
            Assert.Equal(IpType.Static, IpUtils.GetIpType("192.168.1.10"));
            Assert.Equal(IpType.Static, IpUtils.GetIpType("10.0.0.1"));
            Assert.Equal(IpType.DHCP, IpUtils.GetIpType("0.0.0.0"));
            // Surrounding spaces must not turn the zero address into a static one.
            Assert.Equal(IpType.DHCP, IpUtils.GetIpType(" 0.0.0.0 "));
            Assert.Equal(IpType.DHCP, IpUtils.GetIpType(""));
            Assert.Equal(IpType.DHCP, IpUtils.GetIpType(null));

            Assert.True(IpUtils.IsDhcp(IpType.DHCP));
            Assert.False(IpUtils.IsDhcp(IpType.Static));
        }
    }
}
