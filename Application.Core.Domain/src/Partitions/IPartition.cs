namespace Application.Core.Domain.Partitions
{
    /// <summary>
    /// A partition as lists show it: zero-based Id, numbered display name and whether new
    /// elements join it by default.
    /// </summary>
    public interface IPartition
    {
        short Id { get; set; }
        string DisplayName { get; }
        string DisplayNameFull { get; }
        bool IsDefault { get; set; }
    }
}
