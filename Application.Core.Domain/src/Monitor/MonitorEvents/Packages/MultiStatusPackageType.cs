namespace Application.Core.Domain.Monitor.MonitorEvents.Packages
{
    /// <summary>
    /// Package ids run contiguously from 0x01 to 0x16 (22). Unknown is 0x00 and is also the
    /// default.
    /// </summary>
    public enum MultiStatusPackageType
    {
        Unknown = 0x00,
        Alarms = 0x01,
        Lock = 0x02,
        Tamper = 0x03,
        Timeouts = 0x04,
        OutputsAlarms = 0x05,
        PartitionsState = 0x06,
        BatteryVoltage = 0x07,
        ACVoltage = 0x08,
        PSTNVoltage = 0x09,
        PSTNThreshold = 0xA,
        Failures = 0xB,
        Wireless = 0xC,
        WirelessSignalStrength = 0xD,
        MobileTech = 0xE,
        ServerConn = 0xF,
        PartitionStatus = 0x10,
        Service = 0x11,
        Malfunction = 0x12,
        ZoneStatus = 0x13,
        UsedPartitions = 0x14,
        UsedOutputs = 0x15,
        UsedLines = 0x16,
    }
}
