using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Models;

namespace Application.Core.Factories
{
    /// <summary>
    /// The preset choices of the time combo boxes. Lists that allow a value of the user's own end
    /// with TimeElement.Custom. Each time appears under one element only, so a stored time finds
    /// its preset back through GetTimeElement.
    /// </summary>
    public static class TimeElementFactory
    {
        /// <summary>
        /// Length of a chirp signal and pause between signals.
        /// </summary>
        public static IList<TimeElement> SignalTimeElements => new List<TimeElement>
        {
            TimeElement._50M,
            TimeElement._100M,
            TimeElement._150M,
            TimeElement._200M,
            TimeElement._300M,
            TimeElement.Sec1,
            TimeElement.Custom
        };

        /// <summary>
        /// How long the device waits before it reports that a network or server is missing.
        /// </summary>
        public static IList<TimeElement> WatchdogElements => new List<TimeElement>
        {
            TimeElement.Min15,
            TimeElement.Min30,
            TimeElement.Hour1,
            TimeElement.Hour2,
            TimeElement.Hour4,
            TimeElement.Hour8,
            TimeElement.Hour12,
            TimeElement.Hour24,
            TimeElement.Hour48,
            TimeElement.Hour72
        };

        public static IList<TimeElement> TestEventsPeriodCellularElements => new List<TimeElement>
        {
            TimeElement.Min1,
            TimeElement.Min5,
            TimeElement.Min10,
            TimeElement.Min30,
            TimeElement.Hour1,
            TimeElement.Hour2,
            TimeElement.Hour4,
            TimeElement.Hour8,
            TimeElement.Hour12,
            TimeElement.Hour24,
            TimeElement.Custom
        };

        public static IList<TimeElement> TestEventsPeriodEthernetElements => new List<TimeElement>
        {
            TimeElement.Sec30,
            TimeElement.Min1,
            TimeElement.Min5,
            TimeElement.Min10,
            TimeElement.Min30,
            TimeElement.Hour1,
            TimeElement.Hour4,
            TimeElement.Hour12,
            TimeElement.Hour24,
            TimeElement.Custom
        };

        public static IList<TimeElement> SubsequentConnectionsIntervalCellularElements => new List<TimeElement>
        {
            TimeElement.Min_1_70,
            TimeElement.Sec90,
            TimeElement.Sec120,
            TimeElement.Sec180,
            TimeElement.Min5,
            TimeElement.Min10,
            TimeElement.Min15,
            TimeElement.Min20,
            TimeElement.Custom
        };

        public static IList<TimeElement> SubsequentConnectionsIntervalEthernetElements => SubsequentConnectionsIntervalCellularElements;

        public static IList<TimeElement> SubsequentConnectionsIntervalWiFiElements => SubsequentConnectionsIntervalCellularElements;

        /// <summary>
        /// After how long the device leaves the backup server to try the primary one again.
        /// </summary>
        public static IList<TimeElement> BackupServerDisconnectTimeElements => new List<TimeElement>
        {
            TimeElement.Sec15,
            TimeElement.Sec30,
            TimeElement.Min1,
            TimeElement.Min5,
            TimeElement.Min10,
            TimeElement.Min30,
            TimeElement.Hour1,
            TimeElement.Hour12,
            TimeElement.Hour24,
            TimeElement.Custom
        };

        public static IList<TimeElement> BackupServerDisconnectAfterWiFiTimeElements => BackupServerDisconnectTimeElements;

        /// <summary>
        /// How long a wired input must stay violated before the violation counts (sensitivity).
        /// </summary>
        public static IList<TimeElement> InputSensitivityElements => new List<TimeElement>
        {
            TimeElement._10M,
            TimeElement._20M,
            TimeElement._30M,
            TimeElement._50M,
            TimeElement._100M,
            TimeElement._150M,
            TimeElement._200M,
            TimeElement._300M,
            TimeElement.Sec1,
            TimeElement.Custom
        };

        /// <summary>
        /// Delay of a delayed input before it raises the alarm.
        /// </summary>
        public static IList<TimeElement> InputDelayElements => new List<TimeElement>
        {
            TimeElement.Sec5,
            TimeElement.Sec10,
            TimeElement.Sec15,
            TimeElement.Sec20,
            TimeElement.Sec30,
            TimeElement.Sec45,
            TimeElement.Min1,
            TimeElement.Sec90,
            TimeElement.Sec120,
            TimeElement.Sec180,
            TimeElement.Sec240,
            TimeElement.Min5,
            TimeElement.Custom
        };

        /// <summary>
        /// Period in which the violations of an input are counted for interlocking.
        /// </summary>
        public static IList<TimeElement> InterlockingPeriodElements => new List<TimeElement>
        {
            TimeElement.Min1,
            TimeElement.Min5,
            TimeElement.Min10,
            TimeElement.Min15,
            TimeElement.Min30,
            TimeElement.Hour1,
            TimeElement.Hour2,
            TimeElement.Hour4,
            TimeElement.Hour8,
            TimeElement.Hour12,
            TimeElement.Hour24
        };

        /// <summary>
        /// Every preset of the lists above, each time once.
        /// </summary>
        private static IEnumerable<TimeElement> AllElements =>
            SignalTimeElements
                .Concat(WatchdogElements)
                .Concat(TestEventsPeriodCellularElements)
                .Concat(TestEventsPeriodEthernetElements)
                .Concat(SubsequentConnectionsIntervalCellularElements)
                .Concat(BackupServerDisconnectTimeElements)
                .Concat(InputSensitivityElements)
                .Concat(InputDelayElements)
                .Concat(InterlockingPeriodElements)
                .Where(e => e != TimeElement.Custom)
                .Distinct();

        /// <summary>
        /// The preset that stands for value (counted in the given time type), or
        /// TimeElement.Custom when no preset has that time.
        /// </summary>
        public static TimeElement GetTimeElement(TimeValue.TimeType timeType, uint value)
        {
            var miliseconds = new TimeValue(timeType, value).Miliseconds;
            foreach (var element in AllElements)
            {
                if (Math.Abs(TimeValue.FromTimeElement(element, TimeValue.TimeType.Miliseconds).Miliseconds - miliseconds) < 0.5)
                {
                    return element;
                }
            }

            return TimeElement.Custom;
        }
    }
}
