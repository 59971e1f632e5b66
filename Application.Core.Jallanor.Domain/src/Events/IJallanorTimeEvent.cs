using System;
using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Events.Types;

namespace Application.Core.Jallanor.Domain.Events
{
    /// <summary>
    /// A schedule: the time of day (only hours and minutes count) on the given days.
    /// </summary>
    public interface IJallanorTimeEvent : IJallanorEvent
    {
        ICollection<JallanorDayOfWeek> DaysOfWeek { get; set; }
        DateTime Time { get; set; }
    }
}
