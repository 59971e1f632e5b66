using Application.Core.Utils.Attributes;
using System.ComponentModel;

namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Locked is -1, below the 0–14 range of the other members.
    /// </summary>
    public enum InputResponseType
    {
        [Description("Locked")]
        Locked = -1,
        [Description("Instant")]
        Instant = 0,
        /// <summary>
        /// [Delayed] tags Delayed, InteriorDelayed and NightWithPrealarm, so code can test the
        /// attribute instead of listing values.
        /// </summary>
        [Description("Delayed")]
        [Delayed()]
        Delayed = 1,
        [Description("Burglary24h")]
        Burglary24h = 2,
        /// <summary>
        /// Displayed as ArmingDisarmingByViolation. Value 14 is the by-state-change variant.
        /// </summary>
        [Description("ArmingDisarmingByViolation")]
        ArmingDisarming = 3,
        [Description("Tamper24h")]
        Tamper24h = 4,
        [Description("InteriorDelayed")]
        [Delayed()]
        InteriorDelayed = 5,
        [Description("BurglarySilent24h")]
        BurglarySilent24h = 6,
        [Description("Fire24h")]
        Fire24h = 7,
        [Description("Perimeter")]
        Perimeter = 8,
        [Description("PerimeterExit")]
        PerimeterExit = 9,
        [Description("Gas24h")]
        Gas24h = 10,
        [Description("WaterLeakage24h")]
        WaterLeakage24h = 11,
        [Description("Night")]
        Night = 12,
        [Description("NightWithPrealarm")]
        [Delayed()]
        NightWithPrealarm = 13,
        [Description("ArmingDisarmingByStateChange")]
        ArmingDisarmingByStateChange = 14
    }
}
