namespace Application.Core.DataContext
{
    /// <summary>
    /// Marks a view model that must see the latest context when it is shown again.
    /// </summary>
    public interface IContextChecker
    {
    }
}
