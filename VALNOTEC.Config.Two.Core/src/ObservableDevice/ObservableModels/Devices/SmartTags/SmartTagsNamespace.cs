namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices.SmartTags
{
    /// <summary>
    /// AddDeviceToUserViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class SmartTagsNamespace
    {
    }
}
