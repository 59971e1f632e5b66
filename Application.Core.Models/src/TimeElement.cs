/*
 * Names the preset time choices as long values: a member's value is only a key, which
 * TimeValue.FromTimeElement turns into milliseconds, a frame count or a special choice, and the
 * Description text is the label the member is shown with. Many members share one time and one
 * label, such as the ten one-minute members, so code that compares choices by time goes through
 * TimeValue.Equals(TimeElement) rather than comparing members. The long backing type also lets the
 * unnamed second values from 1,000,000 up be cast directly.
 */
using System.ComponentModel;

namespace Application.Core.Models
{
    /// <summary>
    /// The preset choices of the time combo boxes. A member's value is only its identity: the time
    /// it stands for is given by TimeValue.FromTimeElement. Negative values are the special choices
    /// (custom value, off, none, always ...). Values from 1,000,000 up have no name: they stand for
    /// (value - 1,000,000) seconds, so (TimeElement)1000030 is 30 s.
    /// </summary>
    public enum TimeElement : long
    {
        /// <summary>
        /// None has no entry in either table of TimeValue and lies below 1,000,000, so
        /// FromTimeElement gives 0 for it. That is the same time as Sec0, TimeNone and the off
        /// choices, so a TimeValue of 0 equals all of them.
        /// </summary>
        [Description("None")]
        None = 0,
        /// <summary>
        /// From here to _310M the members are fixed millisecond presets. TimeValue keeps each one's
        /// time in its millisecond table, so a new member here also needs an entry there, or
        /// FromTimeElement gives it 0.
        /// </summary>
        [Description("1 ms")]
        Milisecond = 1,
        [Description("10 ms")]
        TenMiliseconds = 2,
        /// <summary>
        /// _10M and TenMiliseconds both stand for 10 ms. FromTimeElement gives 10 for either in
        /// Miliseconds, and a TimeValue of 10 ms equals both.
        /// </summary>
        [Description("10 ms")]
        _10M = 3,
        [Description("20 ms")]
        _20M = 4,
        [Description("30 ms")]
        _30M = 5,
        [Description("50 ms")]
        _50M = 6,
        [Description("90 ms")]
        _90M = 7,
        [Description("100 ms")]
        _100M = 8,
        [Description("110 ms")]
        _110M = 9,
        [Description("130 ms")]
        _130M = 10,
        [Description("140 ms")]
        _140M = 11,
        [Description("150 ms")]
        _150M = 12,
        [Description("160 ms")]
        _160M = 13,
        [Description("170 ms")]
        _170M = 14,
        [Description("180 ms")]
        _180M = 15,
        [Description("190 ms")]
        _190M = 16,
        [Description("200 ms")]
        _200M = 17,
        [Description("220 ms")]
        _220M = 18,
        [Description("290 ms")]
        _290M = 19,
        [Description("300 ms")]
        _300M = 20,
        [Description("310 ms")]
        _310M = 21,
        /// <summary>
        /// Sec0 has its own table entry of 0 ms, which gives the same result as a member with no
        /// entry, but through the lookup rather than the fallback.
        /// </summary>
        [Description("0 s")]
        Sec0 = 22,
        [Description("1 s")]
        Sec1 = 23,
        [Description("1 s")]
        _1s = 24,
        [Description("1 s")]
        Second = 25,
        [Description("3 s")]
        _3s = 26,
        [Description("3 s")]
        Three = 27,
        [Description("4 s")]
        _4s = 28,
        [Description("4 s")]
        Time4s = 29,
        [Description("5 s")]
        Sec5 = 30,
        [Description("5 s")]
        _5s = 31,
        [Description("6 s")]
        _6s = 32,
        [Description("7 s")]
        _7s = 33,
        [Description("8 s")]
        _8s = 34,
        [Description("9 s")]
        _9s = 35,
        [Description("10 s")]
        Sec10 = 36,
        [Description("10 s")]
        _10s = 37,
        [Description("10 s")]
        _p10s = 38,
        [Description("10 s")]
        Time10Ss = 39,
        [Description("15 s")]
        Sec15 = 40,
        [Description("15 s")]
        _15s = 41,
        [Description("20 s")]
        Sec20 = 42,
        [Description("20 s")]
        _20s = 43,
        [Description("30 s")]
        Sec30 = 44,
        [Description("30 s")]
        _30s = 45,
        [Description("30 s")]
        s30 = 46,
        [Description("30 s")]
        ThirtySeconds = 47,
        [Description("30 s")]
        Time30Ss = 48,
        [Description("45 s")]
        Sec45 = 49,
        [Description("45 s")]
        s45 = 50,
        /// <summary>
        /// Sec60 is 60,000 ms, the same as Minute and the other one-minute members further down,
        /// even though it sits among the second-based presets.
        /// </summary>
        [Description("1 min")]
        Sec60 = 51,
        [Description("1 min 10 s")]
        Min_1_70 = 52,
        [Description("1 min 20 s")]
        Time80 = 53,
        [Description("1 min 30 s")]
        Sec90 = 54,
        [Description("1 min 30 s")]
        Time1M30Ss = 55,
        /// <summary>
        /// Elem10600 is 106,000 ms in the table, so FromTimeElement gives 106 in Seconds and about
        /// 1.767 in Minutes.
        /// </summary>
        [Description("1 min 46 s")]
        Elem10600 = 56,
        [Description("2 min")]
        Sec120 = 57,
        [Description("2 min 30 s")]
        Time2M30Ss = 58,
        [Description("3 min")]
        Sec180 = 59,
        [Description("3 min 30 s")]
        Time3M30Ss = 60,
        [Description("4 min")]
        Sec240 = 61,
        [Description("4 min 30 s")]
        Time4M30Ss = 62,
        [Description("5 min 30 s")]
        Sec330 = 63,
        [Description("5 min 30 s")]
        Time5M30S = 64,
        [Description("7 min")]
        Sec420 = 65,
        [Description("9 min")]
        Sec540 = 66,
        [Description("10 min")]
        Sec600 = 67,
        /// <summary>
        /// Minute through Time1minOverrideHostname are ten members of 60,000 ms each; any of them
        /// converted with TimeType.Minutes gives 1.
        /// </summary>
        [Description("1 min")]
        Minute = 68,
        [Description("1 min")]
        OneMinute = 69,
        [Description("1 min")]
        Min1 = 70,
        [Description("1 min")]
        MINUTE_1 = 71,
        [Description("1 min")]
        min = 72,
        [Description("1 min")]
        min1 = 73,
        [Description("1 min")]
        _1m = 74,
        [Description("1 min")]
        Time1M = 75,
        [Description("1 min")]
        Time1min = 76,
        [Description("1 min")]
        Time1minOverrideHostname = 77,
        [Description("2 min")]
        Min2 = 78,
        [Description("2 min")]
        MINUTE_2 = 79,
        [Description("2 min")]
        Time2M = 80,
        [Description("2 min")]
        Time2minOverrideHostname = 81,
        [Description("3 min")]
        MINUTE_3 = 82,
        [Description("3 min")]
        Time3M = 83,
        [Description("4 min")]
        Time4M = 84,
        [Description("4 min")]
        Time4minOverrideHostname = 85,
        [Description("5 min")]
        FiveMinutes = 86,
        [Description("5 min")]
        Min5 = 87,
        [Description("5 min")]
        min5 = 88,
        [Description("5 min")]
        _5m = 89,
        [Description("5 min")]
        Time5M = 90,
        [Description("8 min")]
        Time8minOverrideHostname = 91,
        [Description("10 min")]
        Min10 = 92,
        [Description("10 min")]
        min10 = 93,
        [Description("10 min")]
        _10m = 94,
        [Description("12 min")]
        Min12 = 95,
        [Description("15 min")]
        Min15 = 96,
        [Description("15 min")]
        MINUTE_15 = 97,
        [Description("15 min")]
        min15 = 98,
        [Description("15 min")]
        Time15M = 99,
        [Description("20 min")]
        Min20 = 100,
        [Description("20 min")]
        MINUTE_20 = 101,
        [Description("20 min")]
        min20 = 102,
        [Description("25 min")]
        Min25 = 103,
        [Description("30 min")]
        Min30 = 104,
        [Description("30 min")]
        MINUTE_30 = 105,
        [Description("30 min")]
        min30 = 106,
        [Description("30 min")]
        _30m = 107,
        [Description("30 min")]
        Time30M = 108,
        [Description("40 min")]
        Time40minOverrideHostname = 109,
        [Description("45 min")]
        Min45 = 110,
        [Description("45 min")]
        min45 = 111,
        [Description("45 min")]
        Time45M = 112,
        [Description("1 h")]
        min60 = 113,
        [Description("1 h")]
        Time60M = 114,
        [Description("2 h")]
        min120 = 115,
        [Description("3 h")]
        min180 = 116,
        [Description("4 h")]
        min240 = 117,
        [Description("4 h 10 min")]
        _4h10m = 118,
        [Description("6 h")]
        min360 = 119,
        [Description("8 h")]
        min480 = 120,
        [Description("1 h")]
        Hour1 = 121,
        [Description("1 h")]
        HOUR_1 = 122,
        [Description("1 h")]
        h = 123,
        [Description("2 h")]
        Hour2 = 124,
        [Description("2 h")]
        h2 = 125,
        [Description("4 h")]
        Hour4 = 126,
        [Description("4 h")]
        HOUR_4 = 127,
        [Description("4 h")]
        h4 = 128,
        [Description("6 h")]
        Hour6 = 129,
        [Description("6 h")]
        h6 = 130,
        [Description("8 h")]
        Hour8 = 131,
        [Description("8 h")]
        HOUR_8 = 132,
        [Description("12 h")]
        Hour12 = 133,
        [Description("12 h")]
        HOUR_12 = 134,
        [Description("12 h")]
        h12 = 135,
        [Description("12 h")]
        hour12 = 136,
        [Description("1 d")]
        Hour24 = 137,
        [Description("1 d")]
        hour24 = 138,
        [Description("2 d")]
        Hour48 = 139,
        [Description("3 d")]
        Hour72 = 140,
        /// <summary>
        /// Time_254hOverrideHostname is 914,400,000 ms in the table: 254 × 3,600,000, which is 10
        /// days and 14 hours, as its label says.
        /// </summary>
        [Description("10 d 14 h")]
        Time_254hOverrideHostname = 141,
        [Description("4 d")]
        Day4 = 142,
        [Description("5 d")]
        Day5 = 143,
        [Description("6 d")]
        Day6 = 144,
        [Description("7 d")]
        Day7 = 145,
        [Description("14 d")]
        Day14 = 146,
        /// <summary>
        /// Day30 is 2,592,000,000 ms, beyond the range of int, which is why TimeValue keeps the
        /// preset times as long; in Days it converts to 30.
        /// </summary>
        [Description("30 d")]
        Day30 = 147,
        /// <summary>
        /// 1 character frame(s) of the serial line.
        /// </summary>
        [Description("1 x")]
        Frame = 148,
        /// <summary>
        /// 2 character frame(s) of the serial line.
        /// </summary>
        [Description("2 x")]
        TwoFrames = 149,
        /// <summary>
        /// 3 character frame(s) of the serial line.
        /// </summary>
        [Description("3 x")]
        TreeFrames = 150,
        /// <summary>
        /// 4 character frame(s) of the serial line.
        /// </summary>
        [Description("4 x")]
        FourFrames = 151,
        /// <summary>
        /// 5 character frame(s) of the serial line.
        /// </summary>
        [Description("5 x")]
        FiveFrames = 152,
        /// <summary>
        /// 6 character frame(s) of the serial line.
        /// </summary>
        [Description("6 x")]
        SixFrames = 153,
        /// <summary>
        /// 10 character frame(s) of the serial line.
        /// </summary>
        [Description("10 x")]
        Oscilloscopes = 154,
        /// <summary>
        /// 11 character frame(s) of the serial line.
        /// </summary>
        [Description("11 x")]
        ElevenOscilloscopes = 155,
        /// <summary>
        /// The three Custom members are the only choices for which FromTimeElement gives null, as
        /// their time is the separately entered custom value, so TimeValue.Equals(TimeElement) is
        /// false for them against any time. Values from 156 up to 999,999 and unassigned negatives
        /// such as -8, -9, -14, -18 or -19 have no member and give 0.
        /// </summary>
        [Description("Custom")]
        Custom = -1,
        [Description("Custom")]
        custom = -2,
        [Description("Custom")]
        TimeCustom = -3,
        /// <summary>
        /// TimeNone, like None, has no table entry and gives 0, so it differs from None only by its
        /// value, not by its time.
        /// </summary>
        [Description("None")]
        TimeNone = -4,
        /// <summary>
        /// ElemOff gives a time of 0 through the fallback of FromTimeElement, the same as Off_1_254
        /// at the end.
        /// </summary>
        [Description("Off")]
        ElemOff = -5,
        /// <summary>
        /// TimeDefaultOverrideHostname has no time of its own either; FromTimeElement gives 0 for
        /// it.
        /// </summary>
        [Description("Default")]
        TimeDefaultOverrideHostname = -6,
        [Description("Until reset")]
        UNTIL_RESET = -7,
        /// <summary>
        /// The seven Always members share one label and differ only in value, -10 to -17 with -14
        /// unassigned; all give a time of 0.
        /// </summary>
        [Description("Always")]
        ALWAYS_00 = -10,
        [Description("Always")]
        ALWAYS_01 = -11,
        [Description("Always")]
        ALWAYS_02 = -12,
        [Description("Always")]
        ALWAYS_03 = -13,
        [Description("Always")]
        ALWAYS_05 = -15,
        [Description("Always")]
        ALWAYS_06 = -16,
        [Description("Always")]
        ALWAYS_07 = -17,
        /// <summary>
        /// The Always variants from -20 to -27 differ by label and value; their time is 0, like
        /// that of the other special choices.
        /// </summary>
        [Description("Always active")]
        ALWAYS_ACTIVE_ELEMENT = -20,
        [Description("Always when armed")]
        ALWAYS_ARM_ELEMENT = -21,
        [Description("Always when disarmed")]
        ALWAYS_DISARM_ELEMENT = -22,
        [Description("Always when armed at home")]
        ALWAYS_HOME_ELEMENT = -23,
        [Description("Always on panic")]
        ALWAYS_PANIC_ELEMENT = -24,
        [Description("Always on gate")]
        ALWAYS_GATE_ELEMENT = -25,
        [Description("Always on exit")]
        ALWAYS_EXIT_ELEMENT = -26,
        [Description("Always when both inactive")]
        ALWAYS_BOTH_INACTIVE_ELEMENT = -27,
        /// <summary>
        /// Off_1_254 is the lowest value; being negative it cannot reach the seconds range, so it
        /// falls to the 0 fallback.
        /// </summary>
        [Description("Off")]
        Off_1_254 = -254
    }
}
