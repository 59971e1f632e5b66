namespace Application.Core.Domain.WirelessDevices
{
    /// <summary>
    /// What the panel itself stores about a radio device: its number in the panel, serial number
    /// and counters.
    /// </summary>
    public class WirelessDeviceBase
    {
        public uint Number { get; set; }
        public uint SerialNumber { get; set; }
        public KeeloqCounter KeeloqCounter { get; set; } = new KeeloqCounter();
    }
}
