namespace VALNOTEC.Config.Two.Core.Managers
{
    /// <summary>
    /// PartitionTransmitterViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class ManagersNamespace
    {
    }
}
