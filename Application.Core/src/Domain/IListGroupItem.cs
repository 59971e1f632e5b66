namespace Application.Core.Domain
{
    /// <summary>
    /// GroupId can be reassigned; GroupTitle is read-only to callers.
    /// </summary>
    public interface IListGroupItem
    {
        long GroupId { get; set; }
        string GroupTitle { get; }
    }
}
