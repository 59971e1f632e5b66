namespace Application.Core.Services
{
    /// <summary>
    /// Counts and free numbers of the open device's wired outputs.
    /// </summary>
    public interface IWiredOutputService
    {
        int GetCurrentCountWired();
        int GetMaxCountWired();

        /// <summary>
        /// Throws MissingFieldException when every wired output is taken.
        /// </summary>
        int GetFirstIndex();
    }
}
