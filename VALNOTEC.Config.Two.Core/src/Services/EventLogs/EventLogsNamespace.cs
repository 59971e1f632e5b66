namespace VALNOTEC.Config.Two.Core.Services.EventLogs
{
    /// <summary>
    /// ConfigurationService imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class EventLogsNamespace
    {
    }
}
