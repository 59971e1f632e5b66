using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages.SmartHome
{
    public class SmartRulesRemoveConnectedDevicesMessage : MvxMessage
    {
        public ICollection<int> ConnectedZones { get; }
        public ICollection<int> ZonesWithRules { get; }
        public bool DisconnectOnly { get; set; }

        /// <summary>
        /// A zone number is the connector Id plus one, so a connector with Id 0 is zone 1; other
        /// element types map to -1.
        /// </summary>
        public SmartRulesRemoveConnectedDevicesMessage(object sender, ICollection<object> elements, IDataContext context) : base(sender)
        {
            var allConnectedZones = elements.Select(el =>
            {
                switch (el)
                {
                    case ISmartRuleConnector<Application.Core.Domain.Partitions.IPartition> partitionConnector:
                        return partitionConnector.Connector.Id + 1;
                    case ISmartRuleConnector<Application.Core.Domain.Inputs.IInput> inputConnector:
                        return inputConnector.Connector.Id + 1;
                    case ISmartRuleConnector<Application.Core.Domain.Outputs.IOutput> outputConnector:
                        return outputConnector.Connector.Id + 1;
                    default:
                        return -1;
                }
            });

            // Filters out the -1 entries left by elements that are not partition, input or output
            // connectors.
            ConnectedZones = allConnectedZones.Where(i => i >= 0).ToList();

            // Zone numbers come from rule events whose name has a listed prefix and whose Detail
            // is digits only.
            var zonesWithRules = context.CpxObservableDevice
                .SmartHomeConfiguration.Rules
                .SelectMany(r => r.Events)
                .Where(ev => EventNameIsValid(ev.Name))
                .Where(ev => Functions.IsOnlyDigits(ev.Detail))
                .Select(ev => int.Parse(ev.Detail));
            // Intersect also drops duplicates, so each zone appears only once.
            ZonesWithRules = zonesWithRules.Intersect(allConnectedZones).ToList();
        }

        private bool EventNameIsValid(string name)
        {
            foreach (var prefix in MatchingEventPrefixes)
            {
                if (name.StartsWith(prefix))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any event name that starts with one of these prefixes counts; the match is by StartsWith
        /// only.
        /// </summary>
        public static ICollection<string> MatchingEventPrefixes = new List<string>
        {
            "ALARM_",
            "TAMPER_",
            "SERVICE_",
            "MALFUNCTION_",
            "BATTERY_",
            "COMMUNICATION_",
            "INPUT_",
            "OUTPUT_",
            "PARTITION_"
        };
    }
}
