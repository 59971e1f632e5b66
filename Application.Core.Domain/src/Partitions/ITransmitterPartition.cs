namespace Application.Core.Domain.Partitions
{
    /// <summary>
    /// Transmitter partition with its entry and exit times in seconds.
    /// </summary>
    public interface ITransmitterPartition : IPartition
    {
        string Name { get; set; }
        short TimeForExit { get; set; }
        short TimeForEntry { get; set; }
    }
}
