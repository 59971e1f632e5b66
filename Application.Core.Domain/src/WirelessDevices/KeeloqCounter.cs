namespace Application.Core.Domain.WirelessDevices
{
    /// <summary>
    /// Rolling-code counters the panel keeps per radio device. Besides the sync counter the panel
    /// stores a per-device value in Resync (assigned user, partition or output number).
    /// </summary>
    public class KeeloqCounter
    {
        public uint Sync { get; set; }
        public uint Resync { get; set; }
    }
}
