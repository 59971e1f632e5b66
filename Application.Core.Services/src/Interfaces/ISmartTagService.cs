namespace Application.Core.Services
{
    /// <summary>
    /// Counts and free numbers of the open device's smart tags.
    /// </summary>
    public interface ISmartTagService
    {
        bool CanAddSmartTag();
        int GetCurrentCountSmartTags();
        int GetMaxCountSmartTags();

        /// <summary>
        /// Throws MissingFieldException when every smart tag slot is taken.
        /// </summary>
        uint GetFirstIndex();
    }
}
