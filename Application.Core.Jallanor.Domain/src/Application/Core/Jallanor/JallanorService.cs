using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Jallanor.Builder;
using Application.Core.Jallanor.Domain.Actions.Types.ZWave;
using Application.Core.Jallanor.Domain.Configuration;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Events.Types.Zw;
using Application.Core.Jallanor.Domain.MultiData;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Jallanor.Domain.Scenes;
using Application.Core.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Application.Core.Jallanor
{
    /// <summary>
    /// Turns each configured rule into one sector package: header, rules options with a hashed
    /// event table, the script text, and a JSON copy of the rule.
    /// </summary>
    public class JallanorService : IJallanorService
    {
        public IEnumerable<MultiData> Convert(SmartHomeConfigurationInputModel inputModel)
        {
            // Sector ids start at 1 and rise by one per rule, in rule order. The same value is
            // used as both SectorIndex and RuleNumber.
            var id = (byte) 1;
            foreach (var rule in inputModel.Configuration.Rules)
            {
                var jallanor = GetJallanor(id, rule);

                // Each package serializes a configuration that holds only this one rule, so its
                // JSON describes just that sector.
                var config = new SmartHomeConfiguration
                {
                    Version = SmartHomeConfiguration.CurrentVersion,
                    Rules = new List<IJallanorRule> { rule }
                };

                // Packages are built lazily as the result is enumerated, and each new enumeration
                // builds them again.
                yield return CreateMultiData(id, rule.Name, rule.Events, inputModel.HashFunction, config, jallanor);
                id++;
            }
        }

        /// <summary>
        /// Only the first scene is used, with sector id 0, and the bare scene is serialized instead
        /// of a wrapping configuration. Returns null when there are no scenes.
        /// </summary>
        public MultiData ConvertTestConfiguration(SmartHomeConfigurationInputModel inputModel)
        {
            var id = (byte)0;
            foreach (var rule in inputModel.Configuration.Scenes)
            {
                var jallanor = GetJallanor(id, rule);

                return CreateMultiData(id, rule.Name, null, inputModel.HashFunction, rule, jallanor);
            }

            return null;
        }

        private string GetJallanor(byte sectorId, IJallanorRule rule)
        {
            IJallanorBuilder builder = new JallanorBuilder();

            var actionsString = GetActions(sectorId, rule.Actions);

            var events = GetEvents(rule.Events);

            return builder.ReactOnEvents(events, actionsString).Build("No events");
        }

        private string GetJallanor(byte sectorId, IJallanorScene scene)
        {
            IJallanorBuilder builder = new JallanorBuilder();

            var actionsString = GetActions(sectorId, scene.Actions);

            return builder.AddScene(scene.Name, actionsString).Build("No events");
        }


        /// <summary>
        /// Non-multiswitch events pass through first and unchanged. Multiswitch events sharing a
        /// Detail are then grouped: one stays as is, two become one via MergeWith, and three or
        /// more throw ArgumentException.
        /// </summary>
        private IEnumerable<JallanorEvent> GetEvents(IEnumerable<JallanorEvent> events)
        {
            var result = new List<JallanorEvent>(events.Where(e => !(e is MultiswitchEvent)));
            var multiswitchEvents = events.OfType<MultiswitchEvent>();

            foreach (var group in multiswitchEvents.GroupBy(e => e.Detail))
            {
                if (group.Count() == 1)
                    result.Add(group.First());
                else if (group.Count() == 2)
                {
                    var ev = group.First().MergeWith(group.Last());
                    result.Add(ev);
                }
                else
                {
                    throw new ArgumentException();
                }
            }

            return result;
        }

        /// <summary>
        /// Actions are emitted in input order. Null entries and types other than multiswitch,
        /// switch and thermostat are skipped. Build gets e.g. "3 done" for sector 3.
        /// </summary>
        private string GetActions(byte sectorId, IEnumerable<Domain.Actions.JallanorAction> actions)
        {
            var actionsJallanorBuilder = new JallanorBuilder(false);

            foreach (var action in actions)
            {
                if (action == null)
                    continue;

                switch (action)
                {
                    case ZWaveActionMultiswitch act:
                    {
                        AddMultiswitchActions(act, actionsJallanorBuilder);
                        break;
                    }
                    case ZWaveActionSwitch act:
                    {
                        AddSwitchActions(act, actionsJallanorBuilder);
                        break;
                    }
                    case ZWaveActionThermostat act:
                    {
                        AddThermostatActions(act, actionsJallanorBuilder);
                        break;
                    }
                }
            }

            return actionsJallanorBuilder.Build($"{sectorId} done");
        }

        private void AddMultiswitchActions(ZWaveActionMultiswitch multiswitchAction, JallanorBuilder actionsJallanorBuilder)
        {
            if (multiswitchAction == null)
                return;

            // When TurnOn is null nothing is emitted for this action; only turning on uses
            // LevelPercent.
            if (multiswitchAction.TurnOn.HasValue)
            {
                if (multiswitchAction.TurnOn.Value)
                    actionsJallanorBuilder.TurnOnDimmer(multiswitchAction.Node, multiswitchAction.LevelPercent);
                else
                    actionsJallanorBuilder.TurnOffDimmer(multiswitchAction.Node);
            }
        }

        private void AddThermostatActions(ZWaveActionThermostat thermostatAction, JallanorBuilder actionsJallanorBuilder)
        {
            if (thermostatAction == null)
                return;

            // A missing temperature is sent as 0.
            actionsJallanorBuilder.SetThermostat(thermostatAction.Node, thermostatAction.Temperature ?? 0);
        }

        private void AddSwitchActions(ZWaveActionSwitch action, JallanorBuilder actionsJallanorBuilder)
        {
            if (action == null)
                return;

            if (action.TurnOn.HasValue)
            {
                if (action.TurnOn.Value)
                    actionsJallanorBuilder.TurnOnWallplug(action.Node);
                else
                    actionsJallanorBuilder.TurnOffWallplug(action.Node);
            }
        }

        private MultiData CreateMultiData(byte id, string name, IEnumerable<JallanorEvent> events, Func<byte[], int, int, uint> hashFunction, object objectToSerialize, string jallanor)
        {
            // Enums are written by name rather than number.
            var serializeSettings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter>()
                {
                    new StringEnumConverter()
                },
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            };
            var applicationData = Newtonsoft.Json.JsonConvert.SerializeObject(objectToSerialize, Formatting.Indented, serializeSettings);

            #region Events

            // Each field is hashed over its whole byte form (start 0, length -1). A null Name or
            // Detail becomes 0, and Source is hashed from its enum text. Null events give an empty
            // table.
            List<MultiDataEvent> multiDataEvents = events != null
                ? events.Select(e => new MultiDataEvent
                    {
                        Detail = e.Detail != null ? hashFunction(e.Detail.ToBytes(), 0, -1) : 0,
                        Source = hashFunction(e.Source.ToString().ToBytes(), 0, -1),
                        Name = e.Name != null ? hashFunction(e.Name.ToBytes(), 0, -1) : 0
                    })
                    .ToList()
                : new List<MultiDataEvent>();
            #endregion

            #region Creating MultiData

            // DataLength and DataCrc are left at 0 here.
            var multiData = new MultiData
            {
                Header = new MultiDataHeader
                {
                    Stage = MultiDataHeader.StageMark.Valid,
                    SectorIndex = id,
                    PartDescSize = MultiDataPartDesc.Size,
                    Reserved = 0xff,
                    PartsCount = 3
                },
                Options = new MultiDataRulesOptions
                {
                    RuleNumber = id,
                    NextOptionsPart = 0,
                    Activity = 1,
                    Ownership = 0xff,
                    RightsToView = 0xFFFFFFFF,
                    RightsToModify = 0xFFFFFFFF,
                    RightsToExec = 0xFFFFFFFF,
                    Label = name,
                    EventTableElementSize = MultiDataEvent.Size,
                    EventTableElementsCount = (byte) multiDataEvents.Count,
                    Reserved = 0,
                    EventTableOffset = 52,
                    Events = multiDataEvents
                },
                Jallanor = jallanor,
                ApplicationData = applicationData
            };

            // Offsets are first taken from the end of the header: options at 0, then script, then
            // JSON. With 2 events the options are 52+24=76 bytes, so a 100-byte script spans 76 to
            // 176 and the JSON starts at 176.
            multiData.Header.PartsDesc = new List<MultiDataPartDesc>
            {
                new MultiDataPartDesc
                {
                    FlashOffset = 0,//will be changed below
                    Length = (ushort) multiData.Options.Size
                },
                new MultiDataPartDesc
                {
                    FlashOffset = (ushort) multiData.Options.Size,
                    Length = (ushort)multiData.Jallanor.ToBytes().Length
                },
                new MultiDataPartDesc
                {
                    FlashOffset = (ushort) (multiData.Options.Size + multiData.Jallanor.ToBytes().Length),
                    Length = (ushort)multiData.ApplicationData.ToBytes().Length
                }
            };

            // This runs after PartsDesc is assigned because Header.Size counts its entries:
            // 12+4×3=24. In the example above this gives absolute offsets 24, 100 and 200.
            foreach (var part in multiData.Header.PartsDesc)
            {
                part.FlashOffset += multiData.Header.Size;
            }

            #endregion

            return multiData;
        }

        /// <summary>
        /// Builds a package for a rule named DebugSector with no events, tagged with DebugVersion
        /// instead of CurrentVersion.
        /// </summary>
        private MultiData AddDebugLastSector(byte sectorId, Func<byte[], int, int, uint> hashFunction)
        {
            var jallanor = ((IJallanorBuilder)new JallanorBuilder()).Build("[ev_src]-[ev_name]-[ev_detail]");
            var rule = new JallanorRule { Name = "DebugSector" };
            var config = new SmartHomeConfiguration
            {
                Version = SmartHomeConfiguration.DebugVersion,
                Rules = new List<IJallanorRule> { rule }
            };

            return CreateMultiData(sectorId, rule.Name, rule.Events, hashFunction, config, jallanor);
        }
    }
}
