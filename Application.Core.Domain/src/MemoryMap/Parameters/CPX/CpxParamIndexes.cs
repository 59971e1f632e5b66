/*
 * Holds only integer constants: the parameter classes pass one of these indexes to their base
 * constructor and, for arrays, return the matching Count from ElementCount. Within each ParamType
 * section the array blocks are packed back to back, so the index after an array equals that
 * array's index plus its count; changing a count or inserting a constant shifts every later index
 * in the same section. Numbers repeat across sections, such as 436 as both a Byte and a Dword
 * index, without conflict because each type is addressed separately.
 */
namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    /// <summary>
    /// The memory map of the control panels: the index of every parameter within its ParamType,
    /// and the element count of the array parameters (element i at index + i). Indexes are
    /// unique per ParamType.
    /// </summary>
    public static class CpxParamIndexes
    {
        // ParamType.Byte
        public const int CellularNetworkPriority = 0;
        public const int CommunicationParametersLock = 1;
        public const int ContactIdOptions = 2;
        public const int EthernetPriority = 3;
        /// <summary>
        /// All input arrays use 128 entries, so input n sits at offset n in every input block: its
        /// mode is Byte 132 + n, its options Dword 147 + n and its name Str32 17 + n.
        /// </summary>
        public const int InputInterlockingDisruptions = 4;
        public const int InputInterlockingDisruptionsCount = 128;
        /// <summary>
        /// 132 = 4 + 128, the first slot past the interlocking-disruptions block.
        /// </summary>
        public const int InputMode = 132;
        public const int InputModeCount = 128;
        /// <summary>
        /// 260 = 132 + 128.
        /// </summary>
        public const int InputResponseType = 260;
        public const int InputResponseTypeCount = 128;
        /// <summary>
        /// 388 = 260 + 128; output arrays hold 32 entries here as in the Dword and Str32 sections.
        /// </summary>
        public const int OutputType = 388;
        public const int OutputTypeCount = 32;
        /// <summary>
        /// 420 = 388 + 32; every partition array in these sections holds 16 entries.
        /// </summary>
        public const int PartitionOptions = 420;
        public const int PartitionOptionsCount = 16;
        /// <summary>
        /// 436 = 420 + 16; the 64 entries line up with the 64 remote-controller button words in the
        /// Dword section.
        /// </summary>
        public const int RemoteControllerUserNumber = 436;
        public const int RemoteControllerUserNumberCount = 64;
        /// <summary>
        /// 500 = 436 + 64; from here the Byte indexes are single values one apart up to 507.
        /// </summary>
        public const int Restrictions = 500;
        public const int SendWithEveryEventModifiers = 501;
        public const int SendWithEveryTestModifiers = 502;
        public const int SmsPriority = 503;
        public const int UserCodeLength = 504;
        public const int UsersSmsSmartPhone = 505;
        public const int WifiPriority = 506;
        /// <summary>
        /// Last Byte block: the wireless outputs take indexes 507 to 538.
        /// </summary>
        public const int WirelessOutputType = 507;
        public const int WirelessOutputTypeCount = 32;

        // ParamType.Word
        public const int CidAcn = 0;
        public const int CidAcnCount = 16;
        /// <summary>
        /// 16 is the first slot after the 16-entry CidAcn array at 0 to 15.
        /// </summary>
        public const int CidAcn0 = 16;

        // ParamType.Dword
        public const int DeviceType = 0;
        public const int AlarmHistoryNotificationDisablingDelay = 1;
        public const int ChirpOptionsDelayBetweenSignals = 2;
        public const int ChirpOptionsSignalDuration = 3;
        public const int ConectionAttemptsBeforeSwichingToServerBackup = 4;
        public const int ConectionAttemptsBeforeSwichingToServerPrimary = 5;
        public const int DetectionPowerFailureAfterTime = 6;
        public const int DisconnectBackupServerAfterTime = 7;
        public const int EmergencyButtonFire = 8;
        public const int EmergencyButtonHelp = 9;
        public const int EmergencyButtonPanic = 10;
        public const int EthernetBackupServerDisconnectAfterTime = 11;
        public const int EthernetBackupServerInterval = 12;
        public const int EthernetBackupServerNumberOfConnectionAttempts = 13;
        public const int EthernetPrimaryServerInterval = 14;
        public const int EthernetPrimaryServerNumberOfConnectionAttempts = 15;
        public const int EthernetTestPeriod = 16;
        public const int GlobalOptions = 17;
        public const int GprsTestPeriod = 18;
        /// <summary>
        /// Input delays take 19 to 146, so InputOptions starts at 19 + 128 = 147.
        /// </summary>
        public const int InputDelay = 19;
        public const int InputDelayCount = 128;
        public const int InputOptions = 147;
        public const int InputOptionsCount = 128;
        /// <summary>
        /// 275 = 147 + 128; this block ends at 402, so the next single value lands on 403.
        /// </summary>
        public const int InputSensitivity = 275;
        public const int InputSensitivityCount = 128;
        public const int LossOfWirelessDeviceRepeatEvery = 403;
        /// <summary>
        /// Output durations fill 404 to 435, and the output options start at 404 + 32 = 436.
        /// </summary>
        public const int OutputDuration = 404;
        public const int OutputDurationCount = 32;
        public const int OutputOptions = 436;
        public const int OutputOptionsCount = 32;
        /// <summary>
        /// The four 16-entry partition blocks start at 468, 484, 500 and 516, each 16 past the one
        /// before.
        /// </summary>
        public const int PartitionAlarmTime = 468;
        public const int PartitionAlarmTimeCount = 16;
        public const int PartitionAutoArmimgTimer = 484;
        public const int PartitionAutoArmimgTimerCount = 16;
        public const int PartitionAutoDisarmingTimer = 500;
        public const int PartitionAutoDisarmingTimerCount = 16;
        public const int PartitionTimeForExit = 516;
        public const int PartitionTimeForExitCount = 16;
        /// <summary>
        /// 532 = 516 + 16; the 64 button words end at 595, so single values resume at 596.
        /// </summary>
        public const int RemoteControllerButtons = 532;
        public const int RemoteControllerButtonsCount = 64;
        public const int ServerBackupIntervalBetweenConnectionAttempts = 596;
        public const int ServerIntervalBetweenConnectionAttempts = 597;
        public const int SmsLimitsCounterReset = 598;
        public const int SmsLimitsMaxQuantity = 599;
        public const int SmsModeAfterUnsuccessulgAttempts = 600;
        public const int SmsTestPeriod = 601;
        public const int SystemOptions = 602;
        public const int TestInactiveSimCard = 603;
        public const int TimeToDetectLossOfWirelessDevice = 604;
        /// <summary>
        /// Two 8-entry watchdog blocks at 605 and 613; the Wi-Fi single values begin at 613 + 8 =
        /// 621.
        /// </summary>
        public const int WatchdogOptionsParam = 605;
        public const int WatchdogOptionsParamCount = 8;
        public const int WatchdogTimeoutParam = 613;
        public const int WatchdogTimeoutParamCount = 8;
        public const int WiFiBackupServerDisconnectAfterTime = 621;
        public const int WiFiBackupServerInterval = 622;
        public const int WiFiBackupServerNumberOfConnectionAttempts = 623;
        public const int WiFiPrimaryServerInterval = 624;
        public const int WiFiPrimaryServerNumberOfConnectionAttempts = 625;
        public const int WiFiTestPeriod = 626;
        /// <summary>
        /// Wireless output durations fill 627 to 658 and wireless output options 659 to 690, the
        /// highest Dword index in this class.
        /// </summary>
        public const int WirelessOutputDuration = 627;
        public const int WirelessOutputDurationCount = 32;
        public const int WirelessOutputOptions = 659;
        public const int WirelessOutputOptionsCount = 32;

        // ParamType.Str8
        public const int CellularNetworkPrimaryServerPortNumber = 0;
        /// <summary>
        /// The Str8 and Str16 sections hold only single values, numbered from 0 with no gaps.
        /// </summary>
        public const int EthernetBackupServerPortNumber = 1;
        public const int EthernetPhotoServerPort = 2;
        public const int EthernetPrimaryServerPortNumber = 3;
        public const int GprsServerBackupPortNumber = 4;
        public const int InstallerCode = 5;
        public const int ServiceCode = 6;
        public const int Sim1CardPin = 7;
        public const int Sim1PhotoServerPort = 8;
        public const int Sim2CardPin = 9;
        public const int Sim2PhotoServerPort = 10;
        public const int WiFiBackupServerPortNumber = 11;
        public const int WiFiPrimaryServerPortNumber = 12;

        // ParamType.Str16
        public const int EthernetNetworkParametersAddress = 0;
        public const int EthernetNetworkParametersDns1 = 1;
        public const int EthernetNetworkParametersDns2 = 2;
        public const int EthernetNetworkParametersGate = 3;
        public const int EthernetNetworkParametersMask = 4;
        public const int PrimaryCellularNetworkDns1 = 5;
        public const int PrimaryCellularNetworkDns2 = 6;
        public const int SmsPeriodCommandAnswers = 7;
        public const int SmsPeriodCyclicTestsSendToServer = 8;
        public const int SmsPeriodEventsSentToServer = 9;
        public const int SmsPeriodEventsSentToUser = 10;
        public const int WiFiNetworkParametersAddress = 11;
        public const int WiFiNetworkParametersDns1 = 12;
        public const int WiFiNetworkParametersDns2 = 13;
        public const int WiFiNetworkParametersGate = 14;
        public const int WiFiNetworkParametersMask = 15;

        // ParamType.Str32
        public const int AuthorizedSmsPhoneNumbers = 0;
        /// <summary>
        /// A 16-entry block at 0 to 15, then a single value at 16 and the 128 input names at 17 to
        /// 144.
        /// </summary>
        public const int AuthorizedSmsPhoneNumbersCount = 16;
        public const int BackupServerPhoneNumber = 16;
        public const int InputName = 17;
        public const int InputNameCount = 128;
        /// <summary>
        /// Output names fill 146 to 177 and partition names 178 to 193.
        /// </summary>
        public const int NetworkParameterWifiName = 145;
        public const int OutputName = 146;
        public const int OutputNameCount = 32;
        public const int PartitionName = 178;
        public const int PartitionNameCount = 16;
        public const int PrimaryServerPhoneNumber = 194;
        /// <summary>
        /// Three 16-entry SMS blocks start at 195, 211 and 227, then wireless output names take 243
        /// to 274.
        /// </summary>
        public const int SmsForwardRecipient = 195;
        public const int SmsForwardRecipientCount = 16;
        public const int SmsForwardSender = 211;
        public const int SmsForwardSenderCount = 16;
        public const int SmsPhoneNumber = 227;
        public const int SmsPhoneNumberCount = 16;
        public const int WirelessOutputName = 243;
        public const int WirelessOutputNameCount = 32;

        // ParamType.Str64
        public const int BackupNameApn = 0;
        /// <summary>
        /// The Str64 section holds only single values, 0 to 17.
        /// </summary>
        public const int BackupUseIdApn = 1;
        public const int BackupUserPasswordApn = 2;
        public const int CellularNetworkPrimaryServerAddress = 3;
        public const int EthernetBackupServerAddress = 4;
        public const int EthernetPhotoServerAddress = 5;
        public const int EthernetPrimaryServerAddress = 6;
        public const int GprsServerBackupAddress = 7;
        public const int NetworkParameterWifiPassword = 8;
        public const int PrimaryNameApn = 9;
        public const int PrimaryUseIdApn = 10;
        public const int PrimaryUserPasswordApn = 11;
        public const int Sim1PhotoServerAddress = 12;
        public const int Sim2PhotoServerAddress = 13;
        public const int SmsEncryptionKey = 14;
        public const int TcpEncryptionKey = 15;
        public const int WiFiBackupServerAddress = 16;
        public const int WiFiPrimaryServerAddress = 17;

        // ParamType.Str128
        public const int SmsMessage = 0;
        /// <summary>
        /// The only Str128 parameter: a 16-entry array at indexes 0 to 15.
        /// </summary>
        public const int SmsMessageCount = 16;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
