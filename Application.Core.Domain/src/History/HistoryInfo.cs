namespace Application.Core.Domain.History
{
    /// <summary>
    /// What a device reports about its event history before the sectors are read.
    /// </summary>
    public class HistoryInfo
    {
        public int SectorsCount { get; set; }
    }
} // namespace Application.Core.Domain.History
