namespace Application.Core.Jallanor.Domain.Events
{
    /// <summary>
    /// An event matched by source, name and detail alone.
    /// </summary>
    public interface IJallanorSimpleEvent : IJallanorEvent
    {
    }
}
