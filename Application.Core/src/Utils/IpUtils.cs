using Application.Core.Domain.Monitoring;

namespace Application.Core.Utils
{
    public static class IpUtils
    {
        /// <summary>
        /// A device that takes its address from DHCP stores no address (an empty text or
        /// 0.0.0.0), so that is what tells the two types apart.
        /// </summary>
        public static IpType GetIpType(this string address)
        {
            if (string.IsNullOrWhiteSpace(address) || address.Trim() == "0.0.0.0")
            {
                return IpType.DHCP;
            }

            return IpType.Static;
        }

        public static bool IsDhcp(this IpType ipType)
        {
            return ipType == IpType.DHCP;
        }
    }
}
