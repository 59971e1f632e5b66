/*
 * Checks JallanorService.Convert, which turns each smart-home rule into one MultiData sector. Each
 * sector carries a label, a table of hashed event keys, a JSON copy of the rule and a text script.
 * Sectors are pushed through binary serialization and back before being read, so the assertions
 * cover what survives that round trip. The hash function is passed in with the input model, and
 * the tests recompute CRC32 over UTF-8 text to find entries in the event table. The script test
 * fixes the BEGIN/ON/DO/END layout and the exact condition and action lines for a rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Application.Core.Jallanor;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Actions.Types.ZWave;
using Application.Core.Jallanor.Domain.Configuration;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Jallanor.Domain.Events.Types.Zw;
using Application.Core.Jallanor.Domain.MultiData;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Jallanor
{
    public class JallanorServiceTests
    {
        private readonly CrcService _crcService = new CrcService();
        private readonly BinarySerializeService _binarySerializeService = new BinarySerializeService();

        [Fact]
        public void EachRuleBecomesASectorWhoseJsonCopyReadsBackAsTheSameRule()
        {
            var heating = HeatingRule();
            var night = new JallanorRule
            {
                // 21 characters fit the 31-character rule name but take 39 bytes of UTF-8.
                Name = "Свет в прихожей ночью",
                Events = new List<JallanorEvent> { new ZoneEvent { Name = "ALARM_BEGIN", Detail = "12" }, new SwitchEvent(9) { Value = 255 } },
                Actions = new List<JallanorAction> { new ZWaveActionSwitch { Node = 5, TurnOn = false }, new ZWaveActionMultiswitch { Node = 4, TurnOn = false } }
            };
            var configuration = new SmartHomeConfiguration { Rules = new List<IJallanorRule> { heating, night } };

            // Each sector is serialized and deserialized before the assertions, so any field lost
            // in the binary form fails the checks below.
            var sectors = new JallanorService()
                .Convert(new SmartHomeConfigurationInputModel { Configuration = configuration, HashFunction = _crcService.GetCrc32 })
                .Select(data => _binarySerializeService.Deserialize<MultiData>(_binarySerializeService.Serialize(data)))
                .ToList();

            Assert.Equal(2, sectors.Count);
            // Sector indexes follow rule order, starting at 1.
            Assert.Equal(new byte[] { 1, 2 }, sectors.Select(s => s.Header.SectorIndex));
            // The 32-byte label is cut before the letter that would be split; the JSON copy keeps the whole name.
            Assert.Equal(new[] { "Evening heating", "Свет в прихожей н" }, sectors.Select(s => s.Options.Label));

            var rules = sectors.Select(ReadBack).ToList();
            // Equals compares rule content, so the deserialized copy must match its original and
            // the two different rules must not match.
            Assert.True(heating.Equals(rules[0]));
            Assert.True(night.Equals(rules[1]));
            Assert.False(heating.Equals(rules[1]));
            // The concrete event and action types survive the JSON copy, not just their values.
            Assert.Equal(heating.Events.Select(e => e.GetType()), rules[0].Events.Select(e => e.GetType()));
            Assert.Equal(heating.Actions.Select(a => a.GetType()), rules[0].Actions.Select(a => a.GetType()));

            var table = sectors[0].Options.Events;
            Assert.Equal(heating.Events.Count(), table.Count);
            // Each table entry holds CRC32 hashes of the source, name and detail text, one entry
            // per event.
            Assert.Contains(table, e => e.Source == Hash("CPX") && e.Name == Hash("INPUT_ARM") && e.Detail == Hash("3"));
            Assert.Contains(table, e => e.Source == Hash("Smarthome") && e.Name == Hash("TEMPERATURE") && e.Detail == Hash("7"));
        }

        [Fact]
        public void TheScriptReactsOnTheRuleEventsAndRunsItsActions()
        {
            var rule = HeatingRule();
            // A null action and a multiswitch with neither an on flag nor a level are appended;
            // neither shows up in the action lines asserted below.
            rule.Actions = rule.Actions.Concat(new JallanorAction[] { null, new ZWaveActionMultiswitch { Node = 6 } }).ToList();
            var configuration = new SmartHomeConfiguration { Rules = new List<IJallanorRule> { rule } };

            var script = new JallanorService()
                .Convert(new SmartHomeConfigurationInputModel { Configuration = configuration, HashFunction = _crcService.GetCrc32 })
                .Single()
                .Jallanor;
            var lines = script.Split('\n');

            Assert.Equal("BEGIN", lines.First());
            Assert.Equal("END", lines.Last());
            Assert.DoesNotContain("SCENE-RUN-", script);

            var onLines = lines.Where(line => line.StartsWith("ON ")).ToList();
            // Days are written in week order although the rule lists Friday first, and the date
            // part of the time is dropped. The temperature range is inclusive. The two multiswitch
            // events on node 4 merge into one ON line joined by OR: the switch-mode event tests
            // one value, the other a closed range.
            Assert.Equal(new[]
            {
                "ON \"CPX-INPUT_ARM-3\"",
                "ON \"Smarthome-TEMPERATURE-7\" IF ([ev_value] >= 180 AND [ev_value] <= 250)",
                "ON \"TIME-MINUTE_TICK-\" IF ([time] == \"18:30\" AND [day] IN (MON, FRI))",
                "ON \"Smarthome-MULTISWITCH-4\" IF ([ev_value] == 0) OR ([ev_value] >= 20 AND [ev_value] <= 80)"
            }, onLines);

            var doAt = Array.IndexOf(lines, "DO");
            // DO must come right after the last ON line, so every condition precedes the actions.
            Assert.Equal(lines.ToList().IndexOf(onLines.Last()) + 1, doAt);
            // Actions are read up to END and trimmed, so only their text is compared, not their
            // indentation.
            var actions = lines.Skip(doAt + 1).TakeWhile(line => line != "END").Select(line => line.Trim()).ToList();
            Assert.Equal(new[]
            {
                "ZW SWITCH 5 ON",
                "ZW MULTISWITCH 4 LEVEL 80",
                "ZW SETPOINT 7 215",
                "LOG \"1 done\"",
                "RETURN"
            }, actions);
        }

        private static JallanorRule HeatingRule()
        {
            return new JallanorRule
            {
                Name = "Evening heating",
                Events = new List<JallanorEvent>
                {
                    new CpxEvent { Name = "INPUT_ARM", Detail = "3" },
                    new TemperatureEvent(7) { LowerValue = 180, UpperValue = 250 },
                    new TimeEvent { Time = new DateTime(2000, 1, 1, 18, 30, 0), DaysOfWeek = new List<JallanorDayOfWeek> { JallanorDayOfWeek.Friday, JallanorDayOfWeek.Monday } },
                    new MultiswitchEvent(4) { SwitchMode = true, Value = 0 },
                    new MultiswitchEvent(4) { LowerValue = 20, UpperValue = 80 }
                },
                Actions = new List<JallanorAction>
                {
                    new ZWaveActionSwitch { Node = 5, TurnOn = true },
                    new ZWaveActionMultiswitch { Node = 4, TurnOn = true, LevelPercent = 80 },
                    new ZWaveActionThermostat { Node = 7, Temperature = 215 }
                }
            };
        }

        /// <summary>
        /// Hashes the whole UTF-8 text with the same CRC32 passed as HashFunction, so the results
        /// compare directly with the table entries.
        /// </summary>
        private uint Hash(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            return _crcService.GetCrc32(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads the rule back from the sector's JSON with enums as strings. The version must equal
        /// CurrentVersion, and Single throws unless the sector holds exactly one rule.
        /// </summary>
        private static IJallanorRule ReadBack(MultiData sector)
        {
            var configuration = JsonConvert.DeserializeObject<SmartHomeConfiguration>(
                sector.ApplicationData,
                new JsonSerializerSettings
                {
                    TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                    Converters = new List<JsonConverter>() { new StringEnumConverter() }
                });

            Assert.Equal(SmartHomeConfiguration.CurrentVersion, configuration.Version);
            return configuration.Rules.Single();
        }
    }
}
