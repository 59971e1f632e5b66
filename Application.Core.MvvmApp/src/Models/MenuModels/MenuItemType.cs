namespace Application.Core.MvvmApp.Models.MenuModels
{
    /// <summary>
    /// The kind of page a left menu entry opens.
    /// </summary>
    public enum MenuItemType
    {
        /// <summary>
        /// Headings and separators, which set no type of their own.
        /// </summary>
        Group,
        Summary,
        ControlPanelSettings,
        TransmitterSettings,
        Partitions,
        Devices,
        InputsOutputs,
        Users,
        SmsSettings,
        SmartHome,
        Rs232,
        PhoneLine,
        MonitoringTcpIp,
        MonitoringSms,
        EventsAndModifiers,
        DescriptionOfEvents,
        MonitoringAdvanced,
        ValnotecProtocolSettings,
        SiaConnectionSettings,
        ConnectionChannels,
        IpConnectionSettings,
        Wifi,
        GprsConnectionSettings,
        PstnConnectionSettings,
        SmsConnectionSettings
    }
}
