namespace VALNOTEC.Config.Two.Core.Utils.MemoryMap
{
    /// <summary>
    /// WirelessKeypadViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class MemoryMapNamespace
    {
    }
}
