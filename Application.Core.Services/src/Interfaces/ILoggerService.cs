namespace Application.Core.Services
{
    /// <summary>
    /// Sets up the application log.
    /// </summary>
    public interface ILoggerService
    {
        void Prepare();
        string GetLoggerFilePath();
        bool IsLoggingToFile();
    }
}
