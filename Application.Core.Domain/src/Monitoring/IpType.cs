using System.ComponentModel;

namespace Application.Core.Domain.Monitoring
{
    /// <summary>
    /// Static is 0, so an unset value reads as Static, and DHCP is 1.
    /// </summary>
    public enum IpType
    {
        [Description("Static")]
        Static,
        [Description("DHCP")]
        DHCP
    }
} // namespace Application.Core.Domain.Monitoring
