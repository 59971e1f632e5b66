namespace Application.Core.Models
{
    /// <summary>
    /// Which code or password the password dialog asks for, and which variant of the prompt it
    /// shows (e.g. the temporarily-blocked warning).
    /// </summary>
    public enum PasswordDialogType
    {
        Undefined,
        ServiceCode,
        StandardService,
        ServiceOrInstaller,
        ServiceOrInstallerOrTemporarilyBlocked,
        Code,
        Pin,
        Device,
        DeviceIsBlocked,
        DeviceTemporarilyBlocked,
        USP20TemporarilyBlocked,
        Info,
        SerialNumberAndCode,
        FirmwareCode,
        Osm,
        OsmLogin,
        OsmPassword,
        OsmDeviceAccessCode,
        OsmExtendedMode,
        Usp20Osm,
        Usp20OsmPassword
    }
}
