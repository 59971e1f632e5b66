using MvvmCross;
using System;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;

namespace Application.Core.MvvmApp.Utils
{
    /// <summary>
    /// Builds confirmation and info dialogs for each dialog type.
    /// </summary>
    public static class DialogAssistant
    {
        /// <summary>
        /// Returns a configured view model without showing it, and the caller navigates. A null
        /// host keeps the one set at construction. An unlisted type returns the view model with
        /// only the host set.
        /// </summary>
        public static ConfirmationDialogViewModel AskUser(DialogType dialogType, object parameter = null, MvxViewModel hostModel = null)
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<ConfirmationDialogViewModel>();
            viewModel.HostingModel = hostModel ?? viewModel.HostingModel;
            string[] parameters;

            switch (dialogType)
            {
                case DialogType.RemoveItems:
                case DialogType.RemoveElements:
                case DialogType.RemoveSmartDevice:
                    viewModel.Actions = new DialogResult[] { DialogResult.Ok, DialogResult.None, DialogResult.Cancel };
                    viewModel.DefaultAction1 = true;

                    // The parameter must be a boxed int. A null parameter throws
                    // NullReferenceException and any other type throws InvalidCastException.
                    if ((int)parameter == 1)
                    {
                        viewModel.Title = Resource.RemovalConfirmationSingle;
                        viewModel.ConfirmationMessage = null;
                    }
                    else
                    {
                        viewModel.Title = Resource.RemovalConfirmation;
                        viewModel.ConfirmationMessage =
                            Resource.RemoveElementsConfirmation.Replace("{0}", $"{parameter}");
                    }

                    viewModel.LabelAction1 = Resource.Remove;
                    viewModel.LabelCancel = Resource.Cancel2;
                    break;

                case DialogType.YesNo:
                case DialogType.Confirmation:
                    viewModel.Actions = new DialogResult[] { DialogResult.Yes, DialogResult.None, DialogResult.No };

                    viewModel.DefaultCancel = true;
                    viewModel.Title = "Yes?";
                    viewModel.ConfirmationMessage = "Yes or No?";

                    viewModel.LabelAction1 = Resource.Yes;
                    viewModel.LabelCancel = Resource.No1;
                    break;

                case DialogType.Remove:
                    // Its caller keeps the smart-home rules of the removed partitions on Yes.
                    viewModel.Title = Resource.RemovalConfirmation;
                    viewModel.ConfirmationMessage = Resource.KeepRulesOfRemovedPartitions;
                    break;

                case DialogType.SaveConfiguration:
                    // Yes and Cancel keep the configuration open to be saved; No discards it.
                    viewModel.Actions = new DialogResult[] { DialogResult.YesOption, DialogResult.NoOption, DialogResult.Cancel };
                    viewModel.Title = Resource.SaveCurrentConfigurationHeader;
                    viewModel.ConfirmationMessage = Resource.SaveCurrentConfigurationQuestion;
                    viewModel.LabelAction2 = Resource.No1;
                    viewModel.LabelCancel = Resource.Cancel2;
                    break;

                case DialogType.ConfigurationParametersChanged:
                    viewModel.Actions = new DialogResult[] { DialogResult.Ok, DialogResult.None, DialogResult.Cancel };
                    viewModel.DefaultCancel = true;
                    viewModel.Title = Resource.SaveCurrentConfigurationHeader;
                    viewModel.ConfirmationMessage = Resource.CloseWithoutSavingQuestion;
                    viewModel.LabelAction1 = Resource.Close;
                    viewModel.LabelCancel = Resource.Cancel2;
                    viewModel.StaysOnTop = true;
                    break;

                case DialogType.SmartHomeConfigurationtAlertWithChangeList:
                    // The callers set the title and text; the cancelling answer is Dismiss.
                    viewModel.Actions = new DialogResult[] { DialogResult.RemoveReferencesFully, DialogResult.None, DialogResult.Dismiss };
                    break;

                case DialogType.DiscardCurrentConfiguration:
                    viewModel.Actions = new DialogResult[] { DialogResult.DontSave, DialogResult.None, DialogResult.Cancel };

                    viewModel.DefaultAction1 = true;

                    viewModel.Title = Resource.SaveCurrentConfigurationHeader;

                    viewModel.LabelAction1 = Resource.Continue;
                    viewModel.LabelCancel = Resource.Cancel2;
                    viewModel.StaysOnTop = true;
                    break;

                case DialogType.StopEventsListening:
                case DialogType.StopControlPanelBeforSaveEvents:
                    viewModel.Actions = new DialogResult[] { DialogResult.Stop, DialogResult.None, DialogResult.Cancel };

                    viewModel.DefaultAction1 = true;

                    viewModel.Title = Resource.DoYouWantToStopEventsListeningToTheFile;

                    viewModel.LabelAction1 = Resource.Stop;
                    viewModel.LabelCancel = Resource.Cancel2;
                    viewModel.StaysOnTop = true;
                    break;

                case DialogType.ImportedConfiguration:
                case DialogType.MigrationWarning:
                    // The parameter must be a string[] with at least two entries. Entry 0 goes
                    // into the title, and a null entry just removes {0}. A non-null entry 1
                    // appends the not-loaded text with the reason after a blank line.
                    parameters = parameter as string[];
                    viewModel.Actions = new[] {DialogResult.None, DialogResult.None, DialogResult.Close};

                    viewModel.DefaultCancel = true;

                    viewModel.Title = Resource.ImportedConfigurationTemplate.Replace("{0}", parameters[0]);
                    viewModel.ConfirmationMessage = parameters[1] != null
                        ? Resource.ImportedConfigurationNotLoaded + "\n\n" + parameters[1]
                        : null;
                    viewModel.LabelCancel = Resource.Close;
                    break;

                case DialogType.FirmwareIncompatibleConfiguration:
                case DialogType.NotCompatibleFirmware:
                case DialogType.IncompatibleFirmwareVersion:
                    // Needs a string[] with at least three entries. A null entry removes its
                    // placeholder, while a wrong type makes the indexing throw.
                    parameters = parameter as string[];
                    viewModel.Actions = new DialogResult[] { ContinueAction(dialogType), DialogResult.None, DialogResult.Cancel };

                    viewModel.DefaultCancel = true;

                    viewModel.Title = Resource.FirmwareOutdated;
                    viewModel.ConfirmationMessage = Resource.FirmwareCompatibilityTemplate
                        .Replace("{0}", parameters[0])
                        .Replace("{1}", parameters[1])
                        .Replace("{2}", parameters[2]);
                    viewModel.ErrorMessage = Resource.FirmwareOutdated;
                    
                    viewModel.LabelAction1 = Resource.ContinueOperationAnyway;
                    viewModel.LabelCancel = Resource.Cancel1;
                    break;

                case DialogType.FirmwareUpdateIncompatible:
                    // Same three-entry string[] rule as the incompatible-configuration case.
                    parameters = parameter as string[];
                    viewModel.Actions = new DialogResult[] { DialogResult.Ok, DialogResult.None, DialogResult.Cancel };

                    viewModel.DefaultCancel = true;

                    viewModel.Title = Resource.OperationNotRecommended;
                    viewModel.ConfirmationMessage = Resource.FirmwareDowngradeTemplate
                        .Replace("{0}", parameters[0])
                        .Replace("{1}", parameters[1])
                        .Replace("{2}", parameters[2]);
                    viewModel.ErrorMessage = Resource.OperationNotRecommended;
                    
                    viewModel.LabelAction1 = Resource.ContinueOperationAnyway;
                    viewModel.LabelCancel = Resource.Cancel1;
                    break;

                case DialogType.RemoveConnectedSmartRules:
                case DialogType.SmartRulesRemoveOrDisconnect:
                    // Only two actions are listed here.
                    viewModel.Actions = new DialogResult[] { DialogResult.Yes, DialogResult.No };
                    viewModel.DefaultAction1 = true;

                    // A null parameter selects the input wording, and any other value selects the
                    // partition wording.
                    viewModel.Title = parameter == null
                        ? Resource.RemovalConfirmationForRulesBelongToInput
                        : Resource.RemovalConfirmationForRulesBelongToPartition;

                    viewModel.LabelAction1 = Resource.Yes;
                    viewModel.LabelCancel = Resource.No1;
                    viewModel.StaysOnTop = true;
                    break;

                case DialogType.DualSimIncompatible:
                case DialogType.DualSimForSingleSimQuestion:
                    viewModel.Actions = new DialogResult[] { ContinueAction(dialogType), DialogResult.None, DialogResult.Cancel };
                    viewModel.DefaultCancel = true;

                    viewModel.Title = Resource.OperationNotRecommended;
                    viewModel.ConfirmationMessage = Resource.DeviceCompatibility_LX20_NODUALSIM;
                    viewModel.ErrorMessage = Resource.OperationNotRecommended;

                    viewModel.LabelAction1 = Resource.ContinueOperationAnyway;
                    viewModel.LabelCancel = Resource.Cancel1;
                    break;

                case DialogType.LineRoleChanging:
                case DialogType.DisconnectInputAssociatedToPartition:
                    // The partition's arming input refuses with Bad.
                    viewModel.Actions = new DialogResult[] { DialogResult.Ok, DialogResult.None,
                        dialogType == DialogType.LineRoleChanging ? DialogResult.Cancel : DialogResult.Bad };
                    viewModel.DefaultAction1 = true;


                    viewModel.Title = Resource.LineRoleChangeConfirmation;
                    // The parameter is formatted by interpolation, so null leaves {0} replaced
                    // with nothing.
                    viewModel.ConfirmationMessage = (dialogType == DialogType.LineRoleChanging
                        ? Resource.LineRoleChangeInformation
                        : Resource.InputArmsPartitionTemplate).Replace("{0}", $"{parameter}");
                    viewModel.LabelAction1 = Resource.Continue;
                    viewModel.LabelCancel = Resource.Cancel2;
                    viewModel.StaysOnTop = true;
                    break;
            }

            return viewModel;
        }

        /// <summary>
        /// The answer with which each caller of a firmware or dual-SIM question goes on.
        /// </summary>
        private static DialogResult ContinueAction(DialogType dialogType)
        {
            switch (dialogType)
            {
                case DialogType.NotCompatibleFirmware:
                    return DialogResult.Secondary;
                case DialogType.IncompatibleFirmwareVersion:
                case DialogType.DualSimForSingleSimQuestion:
                    return DialogResult.Yes;
                default:
                    return DialogResult.Ok;
            }
        }

        /// <summary>
        /// State true gives an OK dialog, false (the default) an error, and null an alert, so
        /// exactly one flag is set. The method completes with the dialog's result once it closes.
        /// </summary>
        public static async Task<bool> ShowInfoDialog(IMvxNavigationService navigationService, MvxViewModel hostingModel, string message, string header, bool? state = false, bool displayConnection = true)
        {
            var dialogViewModel = Mvx.IoCProvider.IoCConstruct<InfoDialogViewModel>();

            dialogViewModel.Title = header;
            dialogViewModel.InfoMessage = message;
            dialogViewModel.IsError = state.HasValue && !state.Value;
            dialogViewModel.IsAlert = !state.HasValue;
            dialogViewModel.IsOk = state.HasValue && state.Value;
            dialogViewModel.DisplayConnectionButton = displayConnection;
            dialogViewModel.HostingModel = hostingModel;
            
            return await navigationService.Navigate(dialogViewModel);
        }
    }
}
