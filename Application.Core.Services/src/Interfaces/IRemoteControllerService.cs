namespace Application.Core.Services
{
    /// <summary>
    /// Counts and free numbers of the open device's remote controllers.
    /// </summary>
    public interface IRemoteControllerService
    {
        bool CanAddRemoteController();
        int GetCurrentCountRemotes();
        int GetMaxCountRemotes();

        /// <summary>
        /// Throws MissingFieldException when every remote controller slot is taken.
        /// </summary>
        uint GetFirstIndex();
    }
}
