namespace VALNOTEC.Config.Two.Core.Events
{
    /// <summary>
    /// PX200NBLeftMenuFactory and Lx400XCLeftMenuFactory imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class EventsNamespace
    {
    }
}
