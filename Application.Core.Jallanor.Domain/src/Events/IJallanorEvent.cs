using System;

namespace Application.Core.Jallanor.Domain.Events
{
    /// <summary>
    /// An event is identified by its source, name and detail.
    /// </summary>
    public interface IJallanorEvent : ICloneable
    {
        JallanorEventSource Source { get; }
        string Name { get; set; }
        string Detail { get; set; }
    }
}
