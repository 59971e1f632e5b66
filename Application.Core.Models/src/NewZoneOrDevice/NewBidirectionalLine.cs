namespace Application.Core.Models.NewZoneOrDevice
{
    /// <summary>
    /// A line added to a device whose lines work either as inputs or as outputs.
    /// </summary>
    public class NewBidirectionalLine
    {
        public short LineNumber { get; set; }
        public bool IsRoleOutput { get; set; }
    }
}
