namespace Application.Core.Models
{
    /// <summary>
    /// What a connection to the device is opened for. The connection steps shown in the progress
    /// dialog are chosen by it.
    /// </summary>
    public enum ConnectionTaskType
    {
        /// <summary>
        /// Reading the configuration of a device that is not connected yet.
        /// </summary>
        Disconnected,
        WriteConfiguration,
        UpdateFirmware,
        ReadConfigurationBeforeDefaultsRestoral,
        RefreshDevice,
        WirelessPairing,
        StartPairingUnpairing,
        ReadingSmart,
        ReadSmartDevice,
        ManageSmartDevice,
        RemoveSmartDevice,
        UpdateSmartHomeConfiguration,
        TestSmartHomeSceneScriptRemotely
    }
}
