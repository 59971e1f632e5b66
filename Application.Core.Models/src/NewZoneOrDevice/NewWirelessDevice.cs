namespace Application.Core.Models.NewZoneOrDevice
{
    /// <summary>
    /// A new wireless device: its serial number and the zone (or index) it takes.
    /// </summary>
    public abstract class NewWirelessDevice : NewZoneOrDevice
    {
        public uint SerialNumber { get; set; }
        public ushort ZoneNumber { get; set; }
    }
}
