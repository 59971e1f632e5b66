namespace Application.Core.Services
{
    /// <summary>
    /// Looks for and installs a newer application version.
    /// </summary>
    public interface IUpdateService
    {
        string GetAvaliableVersion();
        void Update();
        bool IsNewerVersionAvailable(bool isSkipVersion);
    }
}
