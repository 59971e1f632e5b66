using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Numbers are explicit and out of declaration order. Each NC/NO pair differs only in the
    /// lowest bit, e.g. DEOL_NC 6 and DEOL_NO 7.
    /// </summary>
    public enum InputMode
    {
        [Description("NO")]
        NO = 1,
        [Description("NC")]
        NC = 0,
        [Description("EOL_NO")]
        EOL_NO = 3,
        [Description("EOL_NC")]
        EOL_NC = 2,
        [Description("DEOL_NO")]
        DEOL_NO = 7,
        [Description("DEOL_NC")]
        DEOL_NC = 6,
        [Description("Wireless")]
        Wireless = 64,
        [Description("TEOL")]
        TEOL = 4,
        [Description("MotionSensor")]
        MotionSensor = 8
    }
} //namespace Application.Core.Domain.Inputs
