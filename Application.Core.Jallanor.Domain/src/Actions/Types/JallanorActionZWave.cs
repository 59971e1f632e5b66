namespace Application.Core.Jallanor.Domain.Actions.Types
{
    /// <summary>
    /// An action sent to one Z-Wave device, addressed by its node number.
    /// </summary>
    public abstract class JallanorActionZWave : JallanorAction
    {
        public byte Node { get; set; }
    }
}
