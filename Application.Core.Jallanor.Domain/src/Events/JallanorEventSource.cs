namespace Application.Core.Jallanor.Domain.Events
{
    /// <summary>
    /// Where an event comes from. The name is what the panel reports and what the event table
    /// hashes: CPX for panel events, Monitoring for zone events, Smarthome for Z-Wave device
    /// events, TIME for the minute tick and SCENE for scene runs.
    /// </summary>
    public enum JallanorEventSource
    {
        CPX,
        Monitoring,
        Smarthome,
        TIME,
        SCENE
    }
}
