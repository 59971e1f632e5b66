namespace Application.Core.Services
{
    /// <summary>
    /// Free partition numbers of the open device.
    /// </summary>
    public interface IPartitionService
    {
        /// <summary>
        /// Throws MissingFieldException when every partition is taken.
        /// </summary>
        int GetFirstIndex();
    }
}
