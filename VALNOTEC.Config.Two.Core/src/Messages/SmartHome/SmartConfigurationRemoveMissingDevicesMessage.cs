using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Jallanor.Domain.Rules;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages.SmartHome
{
    public class SmartConfigurationRemoveMissingDevicesMessage : MvxMessage
    {
        public ICollection<int> ConnectedNodes { get; }
        public int ModifiedRules { get; }
        public int ModifiedScenes { get; }

        /// <summary>
        /// With removeFully set, each rule is dropped from the device configuration; otherwise only
        /// the given nodes are removed from it.
        /// </summary>
        public SmartConfigurationRemoveMissingDevicesMessage(object sender, IList<IJallanorRule> rulesToModify, ICollection<int> nodes, IDataContext context, bool removeFully) : base(sender)
        {
            foreach (var rule in rulesToModify)
            {
                if (removeFully)
                {
                    context.CpxObservableDevice.SmartHomeConfiguration.Rules.Remove(rule);
                }
                else
                {
                    SmartHomeHelper.RemoveConnectedNodesFromRule(rule, nodes);

                    // A trimmed rule left with no actions or no events goes to
                    // SmartHomeHelper.EmptyRules and is not deleted here.
                    if (rule.Actions.Count() == 0 || rule.Events.Count() == 0)
                    {
                        SmartHomeHelper.EmptyRules.Add(rule);
                    }
                }
            }

            ConnectedNodes = nodes.ToList();
            // Counts every rule passed in, whether removed or trimmed.
            ModifiedRules = rulesToModify.Count();
        }
    }
}
