using System.ComponentModel;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// None is 0 and, unlike the two protocols, has no Description.
    /// </summary>
    public enum MonitoringStationProtocolType
    {
        None = 0x00,
        [Description("ValnotecOsm")]
        ValnotecOsm = 0x01,
        [Description("SiaIpDc09")]
        SiaIpDc09 = 0x02,
    }
} // namespace Application.Core.Domain.Device
