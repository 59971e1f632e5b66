/*
 * Lists the index of every transmitter parameter, grouped by ParamType as the section comments
 * show. Each group counts up by one from 4096, so one number appears in several groups and only
 * the pair of ParamType and index names a parameter. An array parameter takes its base index plus
 * a Count constant of consecutive slots, and the next parameter in its group starts right after
 * them. Parameter classes pass these constants to their base constructors, for example
 * TransmitterEventStatus with EventStatus.
 */
namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// The memory map of the transmitters: the index of every parameter within its ParamType,
    /// and the element count of the array parameters (element i at index + i). Indexes are
    /// unique per ParamType and start at 0x1000, so they never meet those of the control panels.
    /// </summary>
    public static class TransmitterParamIndexes
    {
        // ParamType.Byte
        public const int PhoneLineSettings = 4096;
        /// <summary>
        /// The Byte group runs without gaps from 4096 to 4116. A new Byte parameter would take
        /// 4117, so that no existing index moves.
        /// </summary>
        public const int BadCodeAttempts = 4097;
        public const int CellularNetworkPriority = 4098;
        public const int CommunicationParametersLock = 4099;
        public const int DefaultsRestoralLock = 4100;
        public const int EthernetPriority = 4101;
        public const int FirmwareCodeSettings = 4102;
        public const int FirstDtmfPhoneNumberOptions = 4103;
        public const int FirstDtmfProtocol = 4104;
        public const int MonitoringCodeSettings = 4105;
        public const int MonitoringStationProtocolType = 4106;
        public const int Rs232BufferFlushingAfterReceivingAsciiCharacter = 4107;
        public const int Rs232FlowControl = 4108;
        public const int Rs232Options = 4109;
        public const int Rs232Parity = 4110;
        public const int Rs232StopBit = 4111;
        public const int SecondDtmfPhoneNumberOptions = 4112;
        public const int SecondDtmfProtocol = 4113;
        public const int SmartConnectConfiguration = 4114;
        public const int SmsPriority = 4115;
        public const int WifiNetworkPriority = 4116;

        // ParamType.Word
        public const int GenerateDialtone = 4096;
        /// <summary>
        /// The Word group holds only 4096 and 4097. GenerateDialtone shares 4096 with
        /// PhoneLineSettings because the two sit in different ParamType groups.
        /// </summary>
        public const int SmartConnectCentralPanelModel = 4097;

        // ParamType.Dword
        public const int DetectOffHookAfter = 4096;
        /// <summary>
        /// The Dword group starts at 4096 with DetectOffHookAfter and runs to WiFiTestPeriod at
        /// 4151, with the two Watchdog arrays in between.
        /// </summary>
        public const int ConectionAttemptsBeforeSwichingToServerBackup = 4097;
        public const int ConectionAttemptsBeforeSwichingToServerPrimary = 4098;
        /// <summary>
        /// DEOLInput, EOLInput, InputDelayed, InputLock, LineIsConfigured, LineIsOutput and NOInput
        /// back the DwordParam classes that expose per-bit Get and Set.
        /// </summary>
        public const int DEOLInput = 4099;
        public const int DetectionPowerFailureAfterTime = 4100;
        public const int DisconnectBackupServerAfterTime = 4101;
        public const int EOLInput = 4102;
        public const int EthernetBackupServerDisconnectAfterTime = 4103;
        public const int EthernetBackupServerInterval = 4104;
        public const int EthernetBackupServerNumberOfConnectionAttempts = 4105;
        public const int EthernetPrimaryServerInterval = 4106;
        public const int EthernetPrimaryServerNumberOfConnectionAttempts = 4107;
        public const int EthernetTestPeriod = 4108;
        /// <summary>
        /// Used by TransmitterFirstHandshakeDelay, whose DefaultValue is 100.
        /// </summary>
        public const int FirstHandshakeDelay = 4109;
        public const int GlobalOptions = 4110;
        public const int GprsTestPeriod = 4111;
        public const int InputDelayed = 4112;
        public const int InputLock = 4113;
        public const int LineIsConfigured = 4114;
        public const int LineIsOutput = 4115;
        public const int MinimalTimeOfExternalPhoneLineVoltageAbsence = 4116;
        public const int NOInput = 4117;
        public const int ReportOffHookTimeLongerThan = 4118;
        public const int ReportWhenIntervalsBetweenDialledDigits = 4119;
        public const int Rs232BaudRate = 4120;
        public const int Rs232BufferFlushingAfterCharacters = 4121;
        public const int Rs232BufferFlushingAfterTime = 4122;
        public const int Rs232TestPresenceEvery = 4123;
        public const int SecondHandshakeDelay = 4124;
        public const int ServerBackupIntervalBetweenConnectionAttempts = 4125;
        public const int ServerIntervalBetweenConnectionAttempts = 4126;
        public const int SleepWhenBatteryVoltageLessThan = 4127;
        public const int SleepWhenLowDcVoltage = 4128;
        public const int SmsLimitsCounterReset = 4129;
        public const int SmsLimitsMaxQuantity = 4130;
        public const int SmsModeAfterFailedConnectionAttempts = 4131;
        public const int SmsTestPeriod = 4132;
        public const int TimeOfOutputActivation = 4133;
        public const int TimeOfTestInactiveSimCard = 4134;
        public const int WatchdogOptionsParam = 4135;
        /// <summary>
        /// Eight slots: WatchdogOptionsParam occupies 4135 to 4142, with element i at 4135 + i.
        /// </summary>
        public const int WatchdogOptionsParamCount = 8;
        /// <summary>
        /// Starts right after the options array at 4135 + 8 = 4143, and its own eight slots run to
        /// 4150.
        /// </summary>
        public const int WatchdogTimeoutParam = 4143;
        public const int WatchdogTimeoutParamCount = 8;
        /// <summary>
        /// The next free Dword index after the timeout array, 4143 + 8 = 4151. Changing either
        /// Count shifts where every later Dword entry must start.
        /// </summary>
        public const int WiFiTestPeriod = 4151;

        // ParamType.Str8
        public const int CidAccountNumberParam = 4096;
        /// <summary>
        /// The Str8 group runs from 4096 to 4109. FirmwareCode and MonitoringCode here back the
        /// Str8Param classes of the same names.
        /// </summary>
        public const int CellularNetworkPrimaryServerPortNumber = 4097;
        public const int EthernetBackupServerPortNumber = 4098;
        public const int EthernetPrimaryServerPortNumber = 4099;
        public const int FirmwareCode = 4100;
        public const int GprsServerBackupPortNumber = 4101;
        public const int InstallerCode = 4102;
        public const int MonitoringCode = 4103;
        public const int Pin1Code = 4104;
        public const int ServiceCode = 4105;
        public const int Sim2CardPin = 4106;
        public const int UserCode = 4107;
        public const int WifiNetworkBackupServerPortNumber = 4108;
        public const int WifiNetworkPrimaryServerPortNumber = 4109;

        // ParamType.Str16
        public const int CellularNetworkNetworkParametersDns1 = 4096;
        /// <summary>
        /// The Str16 group runs from 4096 to 4106.
        /// </summary>
        public const int CellularNetworkNetworkParametersDns2 = 4097;
        public const int EthernetNetworkParametersAddress = 4098;
        public const int EthernetNetworkParametersDns1 = 4099;
        public const int EthernetNetworkParametersDns2 = 4100;
        public const int EthernetNetworkParametersGate = 4101;
        public const int EthernetNetworkParametersMask = 4102;
        public const int SmsPeriodCommandAnswers = 4103;
        public const int SmsPeriodCyclicTestsSendToServer = 4104;
        public const int SmsPeriodEventsSentToServer = 4105;
        public const int SmsPeriodEventsSentToUser = 4106;

        // ParamType.Str32
        public const int FirstDtmfPhoneNumber = 4096;
        /// <summary>
        /// The Str32 group runs from 4096 to 4100. The two DTMF numbers back FirstDtmfPhoneNumber
        /// and SecondDtmfPhoneNumber.
        /// </summary>
        public const int SecondDtmfPhoneNumber = 4097;
        public const int BackupServerPhoneNumber = 4098;
        public const int NetworkParameterWifiName = 4099;
        public const int PrimaryServerPhoneNumber = 4100;

        // ParamType.Str64
        public const int BackupNameApn = 4096;
        /// <summary>
        /// The Str64 group runs from 4096 to 4110.
        /// </summary>
        public const int BackupUseIdApn = 4097;
        public const int BackupUserPasswordApn = 4098;
        public const int CellularNetworkPrimaryServerAddress = 4099;
        public const int EthernetBackupServerAddress = 4100;
        public const int EthernetPrimaryServerAddress = 4101;
        public const int GprsServerBackupAddress = 4102;
        public const int NetworkParameterWifiPassword = 4103;
        public const int PrimaryNameApn = 4104;
        public const int PrimaryUseIdApn = 4105;
        public const int PrimaryUserPasswordApn = 4106;
        public const int SmsEncryptionKey = 4107;
        public const int TcpEncryptionKey = 4108;
        public const int WiFiNetworkBackupServerAddress = 4109;
        public const int WiFiNetworkPrimaryServerAddress = 4110;

        // ParamType.Dta
        public const int ActivationOutputByInputAndNetworkNotAvailable = 4096;
        /// <summary>
        /// The Dta group runs from 4096 to 4120. The Dta parameters defined alongside these indexes
        /// either derive from DtaParam and write their own layout, or use the pooled DtaParam
        /// types.
        /// </summary>
        public const int ActiveOutputByInputAndNetworkAvailable = 4097;
        public const int DescriptionOfEventsDtaParam = 4098;
        public const int EventList = 4099;
        /// <summary>
        /// EventMessages through OutputsAdvancedControl (4100 to 4106) back the per-event classes
        /// that serialize their own lists or use pooled string storage.
        /// </summary>
        public const int EventMessages = 4100;
        public const int EventMonitoring = 4101;
        public const int EventPhoneNumbers = 4102;
        public const int EventSmsNotificationsDtaParam = 4103;
        public const int EventStatus = 4104;
        /// <summary>
        /// Backs a DtaParamInPoolUIntData class with 33 values, one more than the 16-value
        /// partition parameters.
        /// </summary>
        public const int InputsSensitivity = 4105;
        public const int OutputsAdvancedControl = 4106;
        /// <summary>
        /// OutputsReactionTime, both PartitionArmingDelay indexes, PartitionInputs and
        /// PartitionOptions all back DtaParamInPoolUIntData classes with 16 values.
        /// </summary>
        public const int OutputsReactionTime = 4107;
        public const int PartitionArmingDelayEntry = 4108;
        public const int PartitionArmingDelayExit = 4109;
        public const int PartitionInputs = 4110;
        public const int PartitionOptions = 4111;
        public const int PartitionsLogicParam = 4112;
        public const int Rs232TestMessage = 4113;
        public const int SmsAuthorizedNumbers = 4114;
        public const int SmsForwardNumbers = 4115;
        public const int SmsForwardPairs = 4116;
        public const int WiredInputInterlockingPeriod = 4117;
        public const int WiredInputInterlockingViolations = 4118;
        public const int WiredOutputActivationPhoneNumbers = 4119;
        /// <summary>
        /// The last Dta index; a new Dta parameter would take 4121.
        /// </summary>
        public const int WiredOutputActivePhoneNumbers = 4120;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
