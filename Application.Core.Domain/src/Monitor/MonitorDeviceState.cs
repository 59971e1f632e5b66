using System.ComponentModel;

namespace Application.Core.Domain.Monitor
{
    /// <summary>
    /// Description keys for NoViolation, Unused, Off and On end in "2" and so differ from the
    /// member names.
    /// </summary>
    public enum MonitorDeviceState
    {
        [Description("NoViolation2")]
        NoViolation = 0,
        [Description("Violation")]
        Violation,

        [Description("Lock")]
        Lock = 2,
        [Description("Tamper")]
        Tamper,
        [Description("Unused2")]
        Unused,
        [Description("NoInformation")]
        NoInformation,

        [Description("Off2")]
        Off,
        [Description("On2")]
        On,
    }
} // namespace Application.Core.Domain.Monitor
