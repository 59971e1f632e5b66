namespace Application.Core.Domain.Monitor.XmlEventsSettings
{
    /// <summary>
    /// Values start at 1 and no member is 0, so a default value names none of them.
    /// </summary>
    public enum CapsSelect
    {
        InputCount = 0x01,
        OutputCount = 0x02,
        PartitionCount = 0x03,
        RemoteDeviceCaps = 0x04,
        WirelessOutputCount = 0x05
    }
}
