namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Triggers when the reported value lies between LowerValue and UpperValue, both included.
    /// </summary>
    public interface IJallanorRangeEvent
    {
        long LowerValue { get; set; }
        long UpperValue { get; set; }
    }
}
