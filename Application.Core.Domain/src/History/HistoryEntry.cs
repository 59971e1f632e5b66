namespace Application.Core.Domain.History
{
    /// <summary>
    /// One entry of a history page: the size of its event frame, the frame and the CRC-32 of the
    /// two size bytes followed by the frame.
    /// </summary>
    public class HistoryEntry
    {
        public ushort DataSize { get; set; }

        public byte[] EventFrame { get; set; }

        public uint Crc { get; set; }
    }
} // namespace Application.Core.Domain.History
