namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Mode a SNAP-L panel is switched to for its radio devices. None is the panel's normal
    /// mode; Nothing leaves the mode as it is.
    /// </summary>
    public enum SnapL_ControlPanelMode
    {
        None = 0,
        Nothing,
        PairingMode,
        StartPairing,
        ScanningMode,
        ForceUnpair
    }
} // namespace Application.Core.Domain.Snap.Packets
