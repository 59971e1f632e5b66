using System;
using System.ComponentModel;
using System.Linq;

namespace Application.Core.Domain.Monitor
{
    /// <summary>
    /// Unknown is -1 and the rest count up from Event 0. Each Ex member is its base plus 16, e.g.
    /// StateEx 29 = State 13 + 16.
    /// </summary>
    public enum MonitorEventClass
    {
        Unknown = -1,
        /// <summary>
        /// Only members with a Description have a display category key.
        /// </summary>
        [Description("MonitorEvent_Category_Event")]
        Event = 0,
        DebugString,
        String,
        Status,
        ReportVoice,
        [Description("MonitorEvent_Category_ReportGprs")]
        ReportGprs,
        [Description("MonitorEvent_Category_ReportSms")]
        ReportSms,
        [Description("MonitorEvent_Category_Communication")]
        Communication,
        [Description("MonitorEvent_Category_Sms")]
        Sms,
        [Description("MonitorEvent_Category_Gprs")]
        Gprs,
        [Description("MonitorEvent_Category_CmdArgs")]
        CmdArgs,
        [Description("MonitorEvent_Category_ModemResponse")]
        ModemResponse,
        MultiString,
        [Description("MonitorEvent_Category_State")]
        State,
        Desc,
        DebugMultistring,
        EventInfoEx,
        DebugStringEx,
        StringEx,
        StatusEx,
        EventReportVoiceEx,
        ReportGprsEx,
        ReportSmsEx,
        CommunicationEx,
        SmsEx,
        GprsEx,
        CmdArgsEx,
        ModemResponseEx,
        MultiStringEx,
        StateEx,
        DescEx,
        DebugMultistringEx,

        /// <summary>
        /// Implicitly 32. Value 33 is skipped because ReportEth is pinned to 34, and Eth through
        /// WiFi follow as 35–38.
        /// </summary>
        [Description("MonitorEvent_Category_EventFromWirelessDevice")]
        WirelessInputEvent, //send wireless device number
        [Description("MonitorEvent_Category_ReportEth")]
        ReportEth = 34, //send message to report eth
        [Description("MonitorEvent_Category_Eth")]
        Eth, //alarm from eth
        MultiStatus, //multi status events

        [Description("MonitorEvent_Category_ReportWifi")]
        ReportWifi,//send message to report wifi

        [Description("MonitorEvent_Category_Wifi")]
        WiFi,
    }

}
