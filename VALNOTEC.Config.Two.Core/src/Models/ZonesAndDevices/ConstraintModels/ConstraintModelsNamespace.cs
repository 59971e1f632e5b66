namespace VALNOTEC.Config.Two.Core.Models.ZonesAndDevices.ConstraintModels
{
    /// <summary>
    /// AddZoneOrDeviceDialogBaseViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class ConstraintModelsNamespace
    {
    }
}
