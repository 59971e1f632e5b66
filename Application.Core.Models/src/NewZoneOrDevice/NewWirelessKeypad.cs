namespace Application.Core.Models.NewZoneOrDevice
{
    /// <summary>
    /// A new wireless keypad. Partition is 1-based, or the unassigned value of the keypad list;
    /// it is used only when the keypad supports several partitions.
    /// </summary>
    public class NewWirelessKeypad : NewWirelessInput
    {
        public int Partition { get; set; }
        public bool SupportMultiPartitions { get; set; }
    }
}
