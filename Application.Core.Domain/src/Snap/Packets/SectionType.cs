namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Kind of one section of a SNAP-L device packet. Error is 0 and marks a packet the panel
    /// refused; the other kinds count up from 1 in the order below, which is the section code
    /// written in a packet.
    /// </summary>
    public enum SectionType
    {
        Error = 0,
        Unknown06 = 1,
        WSerialNumber,
        WoNumber,
        WoResync,
        WoLabel,
        WoType,
        WSerialNumberReference,
        Mode,
        ZLabel,
        WoPartitions,
        ZOptions,
        ZPartitions,
        DeviceSerialNumber,
        InputOrOutputIndexADR,
        VeryFrequentAlarms,
        AlarmWithLED,
        InputLock,
        DeviceKeelogCntrPacketSync,
        InputConfigDelay,
        InputCustomMode,
        InputMode,
        InputResponseType,
        InterlockingTime,
        DefLogicName,
        LocalPartitionSettings,
        Command,
        TWOWAY_VERSION,
        WIRELESS_LINK_LIST,
        LINE_OUT_PARTITIONS,
        OUTPUT_NAME,
        OUTPUT_DURATION,
        OUTPUT_TYPE,
        OUTPUT_PARTITIONS,
        NamedLine,
        Interlock,
        DelayValues,
        Option,
        SensitivityValues,
        ResponseType,
        InterlockingDisruptionsLimit,
        Name,
        Area,
        InputOptions,
        WZonePartitionsBit,
        WZoneSN,
        WZoneType,
        WZoneSignalType,
        WZoneInterlock,
        WZoneSync,
        InputName
    }
} // namespace Application.Core.Domain.Snap.Packets
