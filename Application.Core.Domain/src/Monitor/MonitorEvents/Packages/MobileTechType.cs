using System.ComponentModel;

namespace Application.Core.Domain.Monitor.MonitorEvents.Packages
{
    public enum MobileTechType
    {
        /// <summary>
        /// SIGNAL_NONE is 0, the default, and has no description text, unlike the three
        /// technologies.
        /// </summary>
        [Description("")]
        SIGNAL_NONE,
        [Description("Signal2GInfo")]
        SIGNAL_2G,
        [Description("Signal3GInfo")]
        SIGNAL_3G,
        [Description("SignalLTEInfo")]
        SIGNAL_LTE,
    }
} // namespace Application.Core.Domain.Monitor.MonitorEvents.Packages
