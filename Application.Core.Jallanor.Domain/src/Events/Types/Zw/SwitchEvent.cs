namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Switch state report: 0 is off, 255 is on.
    /// </summary>
    public class SwitchEvent : ZwEvent, IJallanorEqualEvent
    {
        public int Value { get; set; }

        public SwitchEvent(int node) : base("SWITCH", node)
        {
        }
    }
}
