using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Utils;

namespace Application.Core.Jallanor.Domain.Scenes
{
    /// <summary>
    /// A named list of actions. Actions starts as an empty list.
    /// </summary>
    public class JallanorScene : IJallanorScene
    {
        public IEnumerable<JallanorAction> Actions { get; set; }
        public string Name { get; set; }

        public JallanorScene()
        {
            Actions = new List<JallanorAction>();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IJallanorScene);
        }

        public bool Equals(IJallanorScene other)
        {
            if (other == null)
                return false;

            // Equal when names match and DifferenceWith of the other's actions against these
            // yields nothing.
            return string.Equals(other.Name, Name) &&
                   !other.Actions.DifferenceWith(Actions).Any();
        }

        /// <summary>
        /// Deep copy; an action whose Clone does not return a JallanorAction ends up as null.
        /// </summary>
        public object Clone()
        {
            var scene = this; 

            return new JallanorScene
            {
                Name = scene.Name.StringClone(),
                Actions = scene.Actions.Select(e => e.Clone() as JallanorAction).ToList()
            };
        }
    }
}
