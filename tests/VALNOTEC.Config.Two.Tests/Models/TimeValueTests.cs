/*
 * Checks TimeValue's unit conversions and how TimeElement presets map to durations and back. Each
 * preset's duration is checked against its own description text, which a regular expression parses
 * into milliseconds. The preset lists the pages offer must round-trip through
 * TimeElementFactory.GetTimeElement, and durations that match no preset fall back to Custom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Utils;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Models
{
    public class TimeValueTests
    {
        [Fact]
        public void AsTimeTypeConvertsBetweenUnitsAndTheWatchdogKindsCountInMinutes()
        {
            // Conversion goes through the duration, so 2 minutes become 120 seconds and 90 of the
            // singular Second unit become 1.5 Minute.
            Assert.Equal(120, new TimeValue(TimeValue.TimeType.Minutes, 2).AsTimeType(TimeValue.TimeType.Seconds).Value);
            Assert.Equal(1.5, new TimeValue(TimeValue.TimeType.Second, 90).AsTimeType(TimeValue.TimeType.Minute).Value);
            Assert.Equal(3600000, new TimeValue(TimeValue.TimeType.Hours, 1).AsTimeType(TimeValue.TimeType.Miliseconds).Value);
            Assert.Equal(48, new TimeValue(TimeValue.TimeType.Days, 2).AsTimeType(TimeValue.TimeType.Hours).Value);
            // Custom counts in seconds here: 250 ms becomes 0.25.
            Assert.Equal(0.25, new TimeValue(TimeValue.TimeType.Miliseconds, 250).AsTimeType(TimeValue.TimeType.Custom).Value);
            // Watchdog and Long count in minutes: 30 watchdog units are 1800 seconds and one hour
            // is 60 Long. Longer counts seconds: 1.5 minutes become 90.
            Assert.Equal(1800, new TimeValue(TimeValue.TimeType.Watchdog, 30).AsTimeType(TimeValue.TimeType.Seconds).Value);
            Assert.Equal(60, new TimeValue(TimeValue.TimeType.Hours, 1).AsTimeType(TimeValue.TimeType.Long).Value);
            Assert.Equal(90, new TimeValue(TimeValue.TimeType.Minutes, 1.5).AsTimeType(TimeValue.TimeType.Longer).Value);

            // Equality compares durations across units, so 1 minute equals 60 seconds but not 1
            // second.
            Assert.Equal(new TimeValue(TimeValue.TimeType.Minutes, 1), new TimeValue(TimeValue.TimeType.Seconds, 60));
            Assert.NotEqual(new TimeValue(TimeValue.TimeType.Minutes, 1), new TimeValue(TimeValue.TimeType.Seconds, 1));
        }

        [Fact]
        public void EveryPresetStandsForTheTimeItsDescriptionShows()
        {
            var unitMiliseconds = new Dictionary<string, long>
            {
                { "ms", 1 }, { "s", 1000 }, { "min", 60000 }, { "h", 3600000 }, { "d", 86400000 }
            };
            // Matches one or two number-unit pairs; a description such as "1 min 30 s" sums to
            // 60000 + 30000 = 90000 ms.
            var timeText = new Regex(@"^(\d+) (ms|s|min|h|d)( (\d+) (ms|s|min|h|d))?$");

            var checkedPresets = 0;
            foreach (TimeElement element in Enum.GetValues(typeof(TimeElement)))
            {
                var match = timeText.Match(element.GetAttributeDescription());
                // Presets whose description is not in this form are skipped rather than failed.
                if (!match.Success)
                {
                    continue;
                }

                var miliseconds = long.Parse(match.Groups[1].Value) * unitMiliseconds[match.Groups[2].Value];
                if (match.Groups[3].Success)
                {
                    miliseconds += long.Parse(match.Groups[4].Value) * unitMiliseconds[match.Groups[5].Value];
                }

                // The failure message names the element and its description, so a wrong preset is
                // easy to find.
                Assert.True(miliseconds == TimeValue.FromTimeElement(element, TimeValue.TimeType.Miliseconds).Value,
                    $"{element} ({element.GetAttributeDescription()})");
                checkedPresets++;
            }

            // Requiring more than 100 matches stops the regex from silently skipping nearly every
            // preset.
            Assert.True(checkedPresets > 100);
            Assert.Equal(20, TimeValue.FromTimeElement(TimeElement.TwoFrames, TimeValue.TimeType.Miliseconds).Value);
            // An element offset from SecondsElementBase stands for that many seconds: base + 45
            // gives 45.
            Assert.Equal(45, TimeValue.FromTimeElement((TimeElement)(TimeValue.SecondsElementBase + 45), TimeValue.TimeType.Seconds).Value);
            // Custom has no fixed duration and yields null, while ElemOff is a real zero.
            Assert.Null(TimeValue.FromTimeElement(TimeElement.Custom, TimeValue.TimeType.Seconds));
            Assert.Equal(0, TimeValue.FromTimeElement(TimeElement.ElemOff, TimeValue.TimeType.Seconds).Value);
        }

        [Fact]
        public void AStoredTimeFindsBackThePresetOfEveryListThePagesOfferAndOtherTimesAreCustom()
        {
            var lists = new[]
            {
                TimeElementFactory.SignalTimeElements,
                TimeElementFactory.WatchdogElements,
                TimeElementFactory.TestEventsPeriodCellularElements,
                TimeElementFactory.TestEventsPeriodEthernetElements,
                TimeElementFactory.SubsequentConnectionsIntervalCellularElements,
                TimeElementFactory.SubsequentConnectionsIntervalEthernetElements,
                TimeElementFactory.SubsequentConnectionsIntervalWiFiElements,
                TimeElementFactory.BackupServerDisconnectTimeElements,
                TimeElementFactory.BackupServerDisconnectAfterWiFiTimeElements
            };

            // Each non-Custom preset in these lists is converted to milliseconds and must map back
            // to itself, so no two of these presets can share a duration.
            foreach (var preset in lists.SelectMany(list => list).Where(e => e != TimeElement.Custom))
            {
                var miliseconds = (uint)TimeValue.FromTimeElement(preset, TimeValue.TimeType.Miliseconds).Value;
                Assert.Equal(preset, TimeElementFactory.GetTimeElement(TimeValue.TimeType.Miliseconds, miliseconds));
            }

            // Watchdog presets must also round-trip when given in watchdog units, which are
            // minutes.
            foreach (var preset in TimeElementFactory.WatchdogElements)
            {
                var minutes = (uint)TimeValue.FromTimeElement(preset, TimeValue.TimeType.Watchdog).Value;
                Assert.Equal(preset, TimeElementFactory.GetTimeElement(TimeValue.TimeType.Watchdog, minutes));
            }

            // 1800 seconds hits Min30 exactly; one second more, or 7 minutes, matches no preset
            // and gives Custom.
            Assert.Equal(TimeElement.Min30, TimeElementFactory.GetTimeElement(TimeValue.TimeType.Seconds, 1800));
            Assert.Equal(TimeElement.Custom, TimeElementFactory.GetTimeElement(TimeValue.TimeType.Seconds, 1801));
            Assert.Equal(TimeElement.Custom, TimeElementFactory.GetTimeElement(TimeValue.TimeType.Minutes, 7));
        }
    }
}
