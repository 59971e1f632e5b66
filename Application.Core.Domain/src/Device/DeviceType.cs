using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// StringEnumConverter writes the EnumMember text. Member numbers are implicit, so inserting
    /// one renumbers every later member.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceType
    {
        /// <summary>
        /// None is written and read as "Unknown", not "None".
        /// </summary>
        [Description("None")]
        [EnumMember(Value = "Unknown")]
        None,
        [EnumMember(Value = "LX10")]
        LX10,
        [EnumMember(Value = "LX20")]
        LX20,
        [EnumMember(Value = "PX100N")]
        PX100N,
        [EnumMember(Value = "PX100D")]
        PX100D,
        [EnumMember(Value = "ActiveGuard")]
        ActiveGuard,
        [EnumMember(Value = "EX20")]
        EX20,
        [EnumMember(Value = "PX200N")]
        PX200N,
        [EnumMember(Value = "LX20G")]
        LX20G,
        [EnumMember(Value = "LX20GL")]
        LX20GL,
        [EnumMember(Value = "EX10")]
        EX10,
        [EnumMember(Value = "GD30")]
        GD30,
        [EnumMember(Value = "LX20S")]
        LX20S,
        [EnumMember(Value = "GD30v2")]
        GD30v2,
        [EnumMember(Value = "LX2N")]
        LX2N,
        [EnumMember(Value = "ActiveTrack")]
        ActiveTrack,

        [EnumMember(Value = "CPX200N")]
        CPX200N,
        [EnumMember(Value = "CPX200NW")]
        CPX200NW,
        [EnumMember(Value = "FPX")]
        FPX,
        [EnumMember(Value = "RPX")]
        RPX,
        [EnumMember(Value = "LX2NB")]
        LX2NB,
        [EnumMember(Value = "LX1NB")]
        LX1NB,
        [EnumMember(Value = "CPX200NWB")]
        CPX200NWB,
        /// <summary>
        /// This Description is a display name that differs from the serialized text, as on
        /// CPX230NWB.
        /// </summary>
        [EnumMember(Value = "CPX200NB")]
        [Description("CallistoW")]
        CPX200NB,
        [EnumMember(Value = "PX200NB")]
        PX200NB,
        [EnumMember(Value = "EPX400")]
        EPX400,
        [EnumMember(Value = "LX20B")]
        LX20B,

        [EnumMember(Value = "ActiveTrack2")]
        ActiveTrack2,
        [EnumMember(Value = "CPX220NWB")]
        CPX220NWB,
        [EnumMember(Value = "CPX230NWB")]
        [Description("Callisto32")]
        CPX230NWB,
        [EnumMember(Value = "WX2NB")]
        WX2NB,
        [EnumMember(Value = "CPX300W")]
        CPX300W,

        [EnumMember(Value = "ActiveTrackBP")]
        ActiveTrackBP,

        [EnumMember(Value = "TPTv2")]
        TPTv2,
        /// <summary>
        /// JSON uses "EPX400XC", while the Description shows "EPX400-xC".
        /// </summary>
        [EnumMember(Value = "EPX400XC")]
        [Description("EPX400-xC")]
        EPX400XC,
        /// <summary>
        /// There is no EnumMember here, so the converter writes the member name EPX400A20CU.
        /// </summary>
        [Description("EPX400-A20CU")]
        EPX400A20CU,
        
        [EnumMember(Value = "LX30B")]
        LX30B,

        [EnumMember(Value = "LX3NB")]
        LX3NB,

        [EnumMember(Value = "LX400XC")]
        [Description("LX400-xC")]
        LX400XC,

        [EnumMember(Value = "LightSPro")]
        LightSPro,
    }
} // namespace Application.Core.Domain.Device
