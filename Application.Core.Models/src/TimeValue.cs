/*
 * Holds an amount of time together with the unit it is counted in, and converts between units by
 * passing through milliseconds: MilisecondsPerUnit gives each unit's factor, Miliseconds
 * multiplies by it and AsTimeType divides by the target's factor. FromTimeElement turns a preset
 * into a time by trying the millisecond table, then the frame table, then the seconds range from
 * SecondsElementBase, and falls back to 0; the custom choices give null. Equality and hashing use
 * milliseconds only, so 2 Minutes equals 120 Seconds, and ToString picks its unit text from the
 * same factor, so aliases of one unit print alike. Instances are immutable, and the two tables are
 * only read after initialisation.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Application.Core.Models
{
    /// <summary>
    /// An amount of time in the unit of a TimeType, e.g. 90 in Seconds. AsTimeType converts it to
    /// another unit, FromTimeElement gives the time a preset TimeElement stands for.
    /// </summary>
    public class TimeValue
    {
        /// <summary>
        /// The unit a time combo box reads and writes its values in. Several names share a unit:
        /// Second, Seconds, Time, Custom, CustomValue and Longer are seconds; Minute, Minutes and
        /// min are minutes; the watchdog kinds (Watchdog, Hundredth, Long, TimeLong,
        /// DisableAsZero) are minutes, as the watchdog timeout is read and written in minutes.
        /// </summary>
        public enum TimeType
        {
            /// <summary>
            /// Factor 1; the only unit printed as ms.
            /// </summary>
            Miliseconds,
            /// <summary>
            /// Second through Longer are not named in MilisecondsPerUnit, so they take its default
            /// factor of 1000 and print as s.
            /// </summary>
            Second,
            Seconds,
            Time,
            Custom,
            CustomValue,
            Longer,
            /// <summary>
            /// Minute, Minutes and min, like the watchdog kinds below, map to 60,000 ms per unit.
            /// </summary>
            Minute,
            Minutes,
            min,
            /// <summary>
            /// Hours are 3,600,000 ms per unit, printed as h.
            /// </summary>
            Hours,
            /// <summary>
            /// Days are 86,400,000 ms per unit, printed as d.
            /// </summary>
            Days,
            /// <summary>
            /// Watchdog through DisableAsZero are listed with the minute units in
            /// MilisecondsPerUnit, so a Watchdog value of 5 is 300,000 ms.
            /// </summary>
            Watchdog,
            Hundredth,
            Long,
            TimeLong,
            /// <summary>
            /// Minutes, where 0 stands for the disabled state.
            /// </summary>
            DisableAsZero
        }

        /// <summary>
        /// First value of the unnamed TimeElement values that stand for whole seconds.
        /// </summary>
        public const long SecondsElementBase = 1000000;

        /// <summary>
        /// Length of one character frame of the serial line, as the frame presets are stored.
        /// </summary>
        public const long FrameMiliseconds = 10;

        /// <summary>
        /// Set only by the constructor. Together with Value it fixes the time for the instance's
        /// whole life, which keeps GetHashCode stable.
        /// </summary>
        public TimeType Type { get; }

        /// <summary>
        /// The amount, in the unit of Type.
        /// </summary>
        public double Value { get; }

        /// <summary>
        /// Derived on each read: Type Hours with Value 1.5 gives 1.5 × 3,600,000 = 5,400,000. As a
        /// double it keeps fractions.
        /// </summary>
        public double Miliseconds => Value * MilisecondsPerUnit(Type);

        /// <summary>
        /// Stores both arguments as given, so a negative or fractional amount is kept unchanged.
        /// </summary>
        public TimeValue(TimeType type, double value)
        {
            Type = type;
            Value = value;
        }

        /// <summary>
        /// The same time in the unit of type: new TimeValue(TimeType.Minutes, 2).AsTimeType(
        /// TimeType.Seconds) has Value 120.
        /// </summary>
        public TimeValue AsTimeType(TimeType type)
        {
            // Divides the milliseconds by the target factor in double arithmetic, with no
            // rounding: 90 Seconds is 90,000 ms, and as Minutes 90,000 / 60,000 = 1.5.
            return new TimeValue(type, Miliseconds / MilisecondsPerUnit(type));
        }

        /// <summary>
        /// The single source of unit factors: Miliseconds, AsTimeType and UnitText all use it, so a
        /// TimeType added without a case here counts as seconds.
        /// </summary>
        public static double MilisecondsPerUnit(TimeType type)
        {
            switch (type)
            {
                case TimeType.Miliseconds:
                    return 1;
                case TimeType.Minute:
                case TimeType.Minutes:
                case TimeType.min:
                case TimeType.Watchdog:
                case TimeType.Hundredth:
                case TimeType.Long:
                case TimeType.TimeLong:
                case TimeType.DisableAsZero:
                    // The constant expressions are int; 60 * 1000 and the larger products below
                    // stay inside int range, 86,400,000 being the largest.
                    return 60 * 1000;
                case TimeType.Hours:
                    return 60 * 60 * 1000;
                case TimeType.Days:
                    return 24 * 60 * 60 * 1000;
                default:
                    // Every TimeType not listed above, including Second, Seconds, Time, Custom,
                    // CustomValue and Longer, is taken as seconds.
                    return 1000;
            }
        }

        /// <summary>
        /// The time a preset stands for, in the unit of type. The custom choices (Custom, custom,
        /// TimeCustom) give null, as their time is the custom value. The other special choices
        /// (off, none, always, until reset, default ...) give 0.
        /// </summary>
        public static TimeValue FromTimeElement(TimeElement element, TimeType type)
        {
            // Checked first because none of the three has an entry in either table; without this
            // check they would reach the final fallback and give 0 instead of null.
            if (element == TimeElement.Custom || element == TimeElement.custom || element == TimeElement.TimeCustom)
            {
                return null;
            }

            long miliseconds;
            // Named presets come first. TryGetValue leaves miliseconds at 0 when the key is
            // missing, and the branches below then set it.
            if (!ElementMiliseconds.TryGetValue(element, out miliseconds))
            {
                // Frame presets count serial-line frames: FourFrames gives 4 × 10 = 40 ms.
                if (ElementFrames.TryGetValue(element, out var frames))
                {
                    miliseconds = frames * FrameMiliseconds;
                }
                else if ((long)element >= SecondsElementBase)
                {
                    // The unnamed seconds range: (TimeElement)1000030 gives (1,000,030 −
                    // 1,000,000) × 1000 = 30,000 ms.
                    miliseconds = ((long)element - SecondsElementBase) * 1000;
                }
                else
                {
                    // Every other value, such as None, TimeNone, ElemOff, the Always choices and
                    // any unassigned number, counts as a time of 0.
                    miliseconds = 0;
                }
            }

            // Builds the time in milliseconds, then converts it: Sec90 asked for in Minutes gives
            // 90,000 / 60,000 = 1.5.
            return new TimeValue(TimeType.Miliseconds, miliseconds).AsTimeType(type);
        }

        /// <summary>
        /// E.g. "90 s" for 90 seconds, "1.5 h" for 1.5 hours.
        /// </summary>
        public override string ToString()
        {
            // Uses the current culture for the number, so 1.5 hours prints as 1.5 h or 1,5 h
            // depending on the decimal separator.
            return $"{Value.ToString(CultureInfo.CurrentCulture)} {UnitText(Type)}";
        }

        private static string UnitText(TimeType type)
        {
            // Switches on the factor rather than on the type, so every alias of one unit gets the
            // same text; the int case constants match the double factor by value.
            switch (MilisecondsPerUnit(type))
            {
                case 1:
                    return "ms";
                case 60 * 1000:
                    return "min";
                case 60 * 60 * 1000:
                    return "h";
                case 24 * 60 * 60 * 1000:
                    return "d";
                default:
                    // The 1000 factor, shared by all the second-based types.
                    return "s";
            }
        }

        public override bool Equals(object obj)
        {
            // Compares milliseconds only and ignores Type, so new TimeValue(TimeType.Minutes, 2)
            // equals new TimeValue(TimeType.Seconds, 120), both being 120,000 ms. A null or a
            // non-TimeValue gives false.
            return obj is TimeValue other && other.Miliseconds == Miliseconds;
        }

        /// <summary>
        /// Whether this is the time the preset stands for, so a zero time equals the off
        /// choices. A custom choice equals no time.
        /// </summary>
        public bool Equals(TimeElement element)
        {
            // Converts the preset into this instance's unit; for a custom choice the result is
            // null.
            var time = FromTimeElement(element, Type);
            // Null from the custom choices makes the result false. Otherwise a Seconds value of 0,
            // for example, equals None, Sec0, ElemOff and every Always member.
            return time != null && time.Miliseconds == Miliseconds;
        }

        public override int GetHashCode()
        {
            // Hashes the same milliseconds that Equals compares, so equal times in different units
            // hash alike.
            return Miliseconds.GetHashCode();
        }

        /// <summary>
        /// The time in milliseconds of each named time preset. Values are long because Day30 needs
        /// 2,592,000,000, above int range. Several keys share one time: Sec10, _10s, _p10s and
        /// Time10Ss are all 10,000.
        /// </summary>
        private static readonly Dictionary<TimeElement, long> ElementMiliseconds = new Dictionary<TimeElement, long>
        {
            { TimeElement.Milisecond, 1L },
            { TimeElement.TenMiliseconds, 10L },
            { TimeElement._10M, 10L },
            { TimeElement._20M, 20L },
            { TimeElement._30M, 30L },
            { TimeElement._50M, 50L },
            { TimeElement._90M, 90L },
            { TimeElement._100M, 100L },
            { TimeElement._110M, 110L },
            { TimeElement._130M, 130L },
            { TimeElement._140M, 140L },
            { TimeElement._150M, 150L },
            { TimeElement._160M, 160L },
            { TimeElement._170M, 170L },
            { TimeElement._180M, 180L },
            { TimeElement._190M, 190L },
            { TimeElement._200M, 200L },
            { TimeElement._220M, 220L },
            { TimeElement._290M, 290L },
            { TimeElement._300M, 300L },
            { TimeElement._310M, 310L },
            { TimeElement.Sec0, 0L },
            { TimeElement.Sec1, 1000L },
            { TimeElement._1s, 1000L },
            { TimeElement.Second, 1000L },
            { TimeElement._3s, 3000L },
            { TimeElement.Three, 3000L },
            { TimeElement._4s, 4000L },
            { TimeElement.Time4s, 4000L },
            { TimeElement.Sec5, 5000L },
            { TimeElement._5s, 5000L },
            { TimeElement._6s, 6000L },
            { TimeElement._7s, 7000L },
            { TimeElement._8s, 8000L },
            { TimeElement._9s, 9000L },
            { TimeElement.Sec10, 10000L },
            { TimeElement._10s, 10000L },
            { TimeElement._p10s, 10000L },
            { TimeElement.Time10Ss, 10000L },
            { TimeElement.Sec15, 15000L },
            { TimeElement._15s, 15000L },
            { TimeElement.Sec20, 20000L },
            { TimeElement._20s, 20000L },
            { TimeElement.Sec30, 30000L },
            { TimeElement._30s, 30000L },
            { TimeElement.s30, 30000L },
            { TimeElement.ThirtySeconds, 30000L },
            { TimeElement.Time30Ss, 30000L },
            { TimeElement.Sec45, 45000L },
            { TimeElement.s45, 45000L },
            { TimeElement.Sec60, 60000L },
            { TimeElement.Min_1_70, 70000L },
            { TimeElement.Time80, 80000L },
            { TimeElement.Sec90, 90000L },
            { TimeElement.Time1M30Ss, 90000L },
            { TimeElement.Elem10600, 106000L },
            { TimeElement.Sec120, 120000L },
            { TimeElement.Time2M30Ss, 150000L },
            { TimeElement.Sec180, 180000L },
            { TimeElement.Time3M30Ss, 210000L },
            { TimeElement.Sec240, 240000L },
            { TimeElement.Time4M30Ss, 270000L },
            { TimeElement.Sec330, 330000L },
            { TimeElement.Time5M30S, 330000L },
            { TimeElement.Sec420, 420000L },
            { TimeElement.Sec540, 540000L },
            { TimeElement.Sec600, 600000L },
            { TimeElement.Minute, 60000L },
            { TimeElement.OneMinute, 60000L },
            { TimeElement.Min1, 60000L },
            { TimeElement.MINUTE_1, 60000L },
            { TimeElement.min, 60000L },
            { TimeElement.min1, 60000L },
            { TimeElement._1m, 60000L },
            { TimeElement.Time1M, 60000L },
            { TimeElement.Time1min, 60000L },
            { TimeElement.Time1minOverrideHostname, 60000L },
            { TimeElement.Min2, 120000L },
            { TimeElement.MINUTE_2, 120000L },
            { TimeElement.Time2M, 120000L },
            { TimeElement.Time2minOverrideHostname, 120000L },
            { TimeElement.MINUTE_3, 180000L },
            { TimeElement.Time3M, 180000L },
            { TimeElement.Time4M, 240000L },
            { TimeElement.Time4minOverrideHostname, 240000L },
            { TimeElement.FiveMinutes, 300000L },
            { TimeElement.Min5, 300000L },
            { TimeElement.min5, 300000L },
            { TimeElement._5m, 300000L },
            { TimeElement.Time5M, 300000L },
            { TimeElement.Time8minOverrideHostname, 480000L },
            { TimeElement.Min10, 600000L },
            { TimeElement.min10, 600000L },
            { TimeElement._10m, 600000L },
            { TimeElement.Min12, 720000L },
            { TimeElement.Min15, 900000L },
            { TimeElement.MINUTE_15, 900000L },
            { TimeElement.min15, 900000L },
            { TimeElement.Time15M, 900000L },
            { TimeElement.Min20, 1200000L },
            { TimeElement.MINUTE_20, 1200000L },
            { TimeElement.min20, 1200000L },
            { TimeElement.Min25, 1500000L },
            { TimeElement.Min30, 1800000L },
            { TimeElement.MINUTE_30, 1800000L },
            { TimeElement.min30, 1800000L },
            { TimeElement._30m, 1800000L },
            { TimeElement.Time30M, 1800000L },
            { TimeElement.Time40minOverrideHostname, 2400000L },
            { TimeElement.Min45, 2700000L },
            { TimeElement.min45, 2700000L },
            { TimeElement.Time45M, 2700000L },
            { TimeElement.min60, 3600000L },
            { TimeElement.Time60M, 3600000L },
            { TimeElement.min120, 7200000L },
            { TimeElement.min180, 10800000L },
            { TimeElement.min240, 14400000L },
            { TimeElement._4h10m, 15000000L },
            { TimeElement.min360, 21600000L },
            { TimeElement.min480, 28800000L },
            { TimeElement.Hour1, 3600000L },
            { TimeElement.HOUR_1, 3600000L },
            { TimeElement.h, 3600000L },
            { TimeElement.Hour2, 7200000L },
            { TimeElement.h2, 7200000L },
            { TimeElement.Hour4, 14400000L },
            { TimeElement.HOUR_4, 14400000L },
            { TimeElement.h4, 14400000L },
            { TimeElement.Hour6, 21600000L },
            { TimeElement.h6, 21600000L },
            { TimeElement.Hour8, 28800000L },
            { TimeElement.HOUR_8, 28800000L },
            { TimeElement.Hour12, 43200000L },
            { TimeElement.HOUR_12, 43200000L },
            { TimeElement.h12, 43200000L },
            { TimeElement.hour12, 43200000L },
            { TimeElement.Hour24, 86400000L },
            { TimeElement.hour24, 86400000L },
            { TimeElement.Hour48, 172800000L },
            { TimeElement.Hour72, 259200000L },
            { TimeElement.Time_254hOverrideHostname, 914400000L },
            { TimeElement.Day4, 345600000L },
            { TimeElement.Day5, 432000000L },
            { TimeElement.Day6, 518400000L },
            { TimeElement.Day7, 604800000L },
            { TimeElement.Day14, 1209600000L },
            { TimeElement.Day30, 2592000000L },
        };

        /// <summary>
        /// Counts of serial-line frames, not milliseconds. FromTimeElement multiplies them by
        /// FrameMiliseconds, so Oscilloscopes gives 10 × 10 = 100 ms.
        /// </summary>
        private static readonly Dictionary<TimeElement, long> ElementFrames = new Dictionary<TimeElement, long>
        {
            { TimeElement.Frame, 1 },
            { TimeElement.TwoFrames, 2 },
            { TimeElement.TreeFrames, 3 },
            { TimeElement.FourFrames, 4 },
            { TimeElement.FiveFrames, 5 },
            { TimeElement.SixFrames, 6 },
            { TimeElement.Oscilloscopes, 10 },
            { TimeElement.ElevenOscilloscopes, 11 },
        };
    }
}
