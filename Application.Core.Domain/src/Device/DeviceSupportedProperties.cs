/*
 * Gathers the feature flags that a model turns on in its constructor through an object
 * initializer. Each flag is an independent bool auto-property that starts false, so a flag a model
 * omits reads as unsupported, and nothing here makes related flags agree. Flags form related sets,
 * such as the SMS, user, siren, keypad and power-source groups, and the models combine them
 * differently.
 */
namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Feature flags of a model. Every flag defaults to false, so a model lists only what it
    /// supports.
    /// </summary>
    public class DeviceSupportedProperties
    {
        /// <summary>
        /// CPX230NWB sets both A1D8 flags; CPX200NB and CPX300W set neither.
        /// </summary>
        public bool A1D8LineNumbers { get; set; }
        public bool A1D8UserIds { get; set; }
        /// <summary>
        /// Every model here sets AC and Battery; only the two EPX400 models also set DC.
        /// </summary>
        public bool AC { get; set; }
        public bool AccessCodeLength { get; set; }
        public bool AdvancedInstaller { get; set; }
        public bool AlarmHistoryNotificationDisabling { get; set; }
        public bool AlarmMemory { get; set; }
        public bool AlarmUsingLED { get; set; }
        public bool AnyWirelessDevices { get; set; }
        public bool Battery { get; set; }
        public bool BidirectionalIO { get; set; }
        public bool CellularNetwork { get; set; }
        public bool ChannelPriorities { get; set; }
        public bool Chime { get; set; }
        public bool ContactId { get; set; }
        public bool ControlPanelSettingsKeypadAndRemotesBothSupported { get; set; }
        public bool DC { get; set; }
        public bool DNS { get; set; }
        public bool DevicesWithZonesSeparate { get; set; }
        /// <summary>
        /// CPX230NWB and CPX300W set DualSim, and each of them also sets CellularNetwork.
        /// </summary>
        public bool DualSim { get; set; }
        public bool EmergencyButtons { get; set; }
        public bool EmiJsonConfiguration { get; set; }
        public bool Ethernet { get; set; }
        public bool ExtendedEthernetValues { get; set; }
        public bool ExtensionModules { get; set; }
        public bool ExternalPhoneLine { get; set; }
        public bool FirmwareCode { get; set; }
        public bool Grade3 { get; set; }
        public bool Gsm { get; set; }
        /// <summary>
        /// Set by CPX230NWB and CPX300W, which also set WiredKeypad and WirelessKeypad.
        /// </summary>
        public bool KP32 { get; set; }
        public bool Locks { get; set; }
        public bool MonitorCode { get; set; }
        public bool NamedLines { get; set; }
        public bool NewWiredOutputPhoneNumbers { get; set; }
        public bool NoGsm { get; set; }
        public bool NoSiaProtocol { get; set; }
        public bool NonVolatileEvents { get; set; }
        public bool PSTN { get; set; }
        public bool PartitionArmingModeInsteadInputsInterlockingStates { get; set; }
        public bool PartitionAutoArming { get; set; }
        public bool PelvivioKey { get; set; }
        public bool PhoneLineNonVolatileEvents { get; set; }
        public bool PhotoServer { get; set; }
        public bool PirCam { get; set; }
        public bool PreventArming { get; set; }
        public bool QuickArming { get; set; }
        public bool RemoteController { get; set; }
        public bool ReportDcPowerFailureLongerThan { get; set; }
        public bool ServerWWW { get; set; }
        public bool SiaIpDc09 { get; set; }
        public bool SleepWhenBatteryVoltageLessThan { get; set; }
        public bool SleepWhenLowDcVoltage { get; set; }
        public bool SmartConnect { get; set; }
        public bool SmartDevices { get; set; }
        public bool SmartHomeConfiguration { get; set; }
        public bool SmsMessageAutoNumber { get; set; }
        public bool SmsMode { get; set; }
        /// <summary>
        /// Set by CPX300W and both EPX400 models but not by CPX200NB or CPX230NWB, although all
        /// five set SmsMode.
        /// </summary>
        public bool SmsModeAfterFailedConnectionAttempts { get; set; }
        public bool SnapL { get; set; }
        public bool TEOL { get; set; }
        public bool TamperInput { get; set; }
        public bool TemporarilyBlockAccessAfterFailures { get; set; }
        public bool UseDuressCode { get; set; }
        public bool UserCategory { get; set; }
        public bool UserCode { get; set; }
        public bool UserName { get; set; }
        /// <summary>
        /// CPX300W sets UserNewSnapCommands while CPX200NB and CPX230NWB set UserOldSnapCommands;
        /// none of them sets both.
        /// </summary>
        public bool UserNewSnapCommands { get; set; }
        public bool UserOldSnapCommands { get; set; }
        public bool Users { get; set; }
        public bool Wifi { get; set; }
        public bool WiredKeypad { get; set; }
        public bool WirelessDevice { get; set; }
        public bool WirelessKeypad { get; set; }
        public bool WirelessSiren { get; set; }
        /// <summary>
        /// CPX230NWB and CPX300W set WirelessSirenWithZones and CPX200NB sets
        /// WirelessSirenWithoutZones, each together with WirelessSiren.
        /// </summary>
        public bool WirelessSirenWithZones { get; set; }
        public bool WirelessSirenWithoutZones { get; set; }
    }
}
