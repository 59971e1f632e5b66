namespace Application.Core.Domain.WirelessDevices
{
    /// <summary>
    /// A radio frame heard while listening for a new device: the sender's serial number and its
    /// counters.
    /// </summary>
    public class KeeloqFrameSBase
    {
        public uint SerialNumber { get; set; }
        public uint Sync { get; set; }
        public uint ReSync { get; set; }
    }
}
