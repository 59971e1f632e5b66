using System;
using System.Collections.Generic;
using System.Linq;

using Application.Core.Domain.SmartDevices;
using Application.Core.Jallanor.Domain.Actions.Types;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.Utils
{
    /// <summary>
    /// Registries shared by the whole process. Nothing here ever clears them.
    /// </summary>
    public static class SmartHomeHelper
    {
        public static Dictionary<SmartHomeSceneObservable, List<int>> ScenesWithMissingDevices { get; } =
            new Dictionary<SmartHomeSceneObservable, List<int>>();

        public static Dictionary<SmartHomeRuleObservable, List<int>> RulesWithMissingDevices { get; } =
            new Dictionary<SmartHomeRuleObservable, List<int>>();

        public static IList<IJallanorRule> EmptyRules { get; } = new List<IJallanorRule>();

        /// <summary>
        /// Appends without checking, so the same node can be listed twice for one rule.
        /// </summary>
        public static void AddRuleMissingDevice(SmartHomeRuleObservable rule, int deviceNode)
        {
            if (RulesWithMissingDevices.ContainsKey(rule))
                RulesWithMissingDevices[rule].Add(deviceNode);
            else
                RulesWithMissingDevices.Add(rule, new List<int> { deviceNode });
        }

        public static void AddSceneMissingDevice(SmartHomeSceneObservable scene, int deviceNode)
        {
            if (ScenesWithMissingDevices.ContainsKey(scene))
                ScenesWithMissingDevices[scene].Add(deviceNode);
            else
                ScenesWithMissingDevices.Add(scene, new List<int> { deviceNode });
        }

        public static List<IJallanorRule> FindAllRulesWithMissingDevices(IEnumerable<IJallanorRule> allRules, IEnumerable<ISmartDevice> oldDevices, IEnumerable<ISmartDevice> newDevices, out IList<int> missingNodes)
        {
            allRules ??= new List<IJallanorRule>();
            oldDevices ??= new List<ISmartDevice>();
            newDevices ??= new List<ISmartDevice>();

            // Devices are matched by DisplayName, not by node. An old device counts as removed
            // only if no new device has the same name, even when its node changed.
            var oldNodes = oldDevices
                .Where(od => !newDevices.Any(nd => nd.DisplayName.Equals(od.DisplayName)))
                .Select(d => d.Node);

            // With an empty new set, every node picked above is treated as missing.
            return FindAllRulesWithMissingDevices(allRules, oldNodes, Array.Empty<int>(), out missingNodes);
        }

        public static List<IJallanorRule> FindAllRulesWithMissingDevices(IEnumerable<IJallanorRule> allRules, IEnumerable<int> oldNodes, IEnumerable<int> newNodes, out IList<int> missingNodes)
        {
            allRules ??= new List<IJallanorRule>();
            oldNodes ??= new List<int>();
            newNodes ??= new List<int>();

            // Except drops duplicate nodes. The query is deferred and is evaluated again for each
            // rule.
            var missingNodesLocal = oldNodes.Except(newNodes);

            var rulesWithMissingNode = allRules.Where(r =>
            {
                bool actionsNodeCheck = r.Actions.OfType<JallanorActionZWave>().Any(a => missingNodesLocal.Contains((int)a.Node));
                // The event detail is read as a node number for every event, whatever its type.
                bool eventsNodeCheck = r.Events.Any(e => missingNodesLocal.Contains((int)e.Detail.ToUInt()));
                return actionsNodeCheck || eventsNodeCheck;
            });

            missingNodes = missingNodesLocal.ToList();

            return rulesWithMissingNode.ToList();
        }

        public static IJallanorRule RemoveConnectedNodesFromRule(IJallanorRule rule, IEnumerable<int> nodesToRemove)
        {
            // Mutates and returns the same rule. Only Z-Wave actions are filtered, and Except also
            // collapses duplicate actions or events.
            rule.Actions = rule.Actions.Except(rule.Actions.OfType<JallanorActionZWave>().Where(a => nodesToRemove.Contains((int)a.Node)));
            rule.Events = rule.Events.Except(rule.Events.Where(e => nodesToRemove.Contains((int)e.Detail.ToUInt())));

            return rule;
        }
    }
}
