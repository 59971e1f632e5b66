namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Triggers when the reported value equals Value.
    /// </summary>
    public interface IJallanorEqualEvent
    {
        int Value { get; set; }
    }
}
