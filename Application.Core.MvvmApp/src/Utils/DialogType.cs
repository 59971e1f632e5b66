/*
 * Plain enum with no explicit values, so each member's number follows its position, from
 * Confirmation at zero up to StopControlPanelBeforSaveEvents; inserting or reordering members
 * renumbers every later one.
 */
namespace Application.Core.MvvmApp.Utils
{
    /// <summary>
    /// The questions DialogAssistant.AskUser can build a confirmation dialog for.
    /// </summary>
    public enum DialogType
    {
        /// <summary>
        /// Being first, Confirmation is also the value of any DialogType field or
        /// default(DialogType) left unset.
        /// </summary>
        Confirmation,
        YesNo,
        Remove,
        RemoveItems,
        RemoveElements,
        RemoveSmartDevice,
        RemoveConnectedSmartRules,
        SmartRulesRemoveOrDisconnect,
        SmartHomeConfigurationtAlertWithChangeList,
        DisconnectInputAssociatedToPartition,
        LineRoleChanging,
        SaveConfiguration,
        DiscardCurrentConfiguration,
        ConfigurationParametersChanged,
        ImportedConfiguration,
        MigrationWarning,
        FirmwareIncompatibleConfiguration,
        FirmwareUpdateIncompatible,
        IncompatibleFirmwareVersion,
        NotCompatibleFirmware,
        DualSimIncompatible,
        DualSimForSingleSimQuestion,
        StopEventsListening,
        StopControlPanelBeforSaveEvents
    }
}
