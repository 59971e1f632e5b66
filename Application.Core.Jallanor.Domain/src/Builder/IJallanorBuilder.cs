using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Events;

namespace Application.Core.Jallanor.Builder
{
    /// <summary>
    /// Builds the script text of one sector.
    /// </summary>
    public interface IJallanorBuilder
    {
        /// <summary>
        /// Runs the actions (script text of an action builder) when any of the events happens.
        /// </summary>
        IJallanorBuilder ReactOnEvents(IEnumerable<JallanorEvent> events, string actions);

        /// <summary>
        /// Runs the actions when the scene of that name is run.
        /// </summary>
        IJallanorBuilder AddScene(string sceneName, string actions);

        /// <summary>
        /// The script text; it ends by logging the message.
        /// </summary>
        string Build(string message);
    }
}
