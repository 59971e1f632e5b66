using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Utils;

namespace Application.Core.Jallanor.Domain.Rules
{
    /// <summary>
    /// A named rule: the events that trigger it and the actions it runs. Both lists start empty.
    /// </summary>
    public class JallanorRule : IJallanorRule
    {
        public string Name { get; set; }
        public IEnumerable<JallanorAction> Actions { get; set; }
        public IEnumerable<JallanorEvent> Events { get; set; }

        public JallanorRule()
        {
            Actions = new List<JallanorAction>();
            Events = new List<JallanorEvent>();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IJallanorRule);
        }

        public bool Equals(IJallanorRule other)
        {
            if (other == null)
                return false;

            // Name must match, and DifferenceWith must yield nothing for actions and for events.
            return string.Equals(other.Name, Name) &&
                   !other.Actions.DifferenceWith(Actions).Any() &&
                   !other.Events.DifferenceWith(Events).Any();
        }

        /// <summary>
        /// Deep copy: the name, every action and every event are cloned into new lists.
        /// </summary>
        public object Clone()
        {
            var rule = this;

            return new JallanorRule
            {
                Name = rule.Name.StringClone(),
                Actions = rule.Actions.Select(e => e.Clone() as JallanorAction).ToList(),
                Events = rule.Events.Select(e => e.Clone() as JallanorEvent).ToList()
            };
        }
    }
}
