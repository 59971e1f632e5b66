/*
 * Attaches a click handler to a Button through the attached Enabled property and, on each click,
 * calls a command on the view model of the enclosing ListView. The handler reads two data contexts
 * from the visual tree above the button: the list's, which owns the commands, and the row's, which
 * is the argument. The owner is tested against a fixed chain of view model types. The first branch
 * that matches runs and returns, so the order of the checks decides which command runs when an
 * owner fits more than one type. Exceptions thrown during the searches or inside a command are
 * caught and discarded, so a failing click has no visible effect.
 */
using Application.Core.Desktop.Behaviors;
using Application.Core.Desktop.Controls;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace VALNOTEC.Config.Two.Desktop.Behaviors
{
    /// <summary>
    /// On an edit button inside a list row, a click runs the edit or navigate command of the list's
    /// view model, chosen by the row model's type.
    /// </summary>
    public class ListElementEditBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ListElementEditBehavior), new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        // Get the attached property
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        // Set the attached property
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        /// <summary>
        /// The callback runs only when the value really changes, so setting true twice in a row
        /// does not reach it a second time.
        /// </summary>
        private static void EnabledPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (!(dependencyObject is Button button))
            {
                return;
            }

            // Removing before adding keeps at most one subscription. A change to false leaves the
            // handler detached, and a later change back to true attaches it exactly once.
            button.Click -= OnButtonClick;
            if ((bool)dependencyPropertyChangedEventArgs.NewValue)
            {
                button.Click += OnButtonClick;
            }
        }

        private static void OnButtonClick(object s, RoutedEventArgs e)
        {
                if (!(s is Button button))
                {
                    return;
                }

                // The catch below is empty, so a null owner, a missing ancestor or a throwing
                // command simply ends the click.
                try
                {
                    // The owner is the nearest ListView's DataContext; the item is the row
                    // control's DataContext and may be null.
                    object dataContext = button.VisualParentSearch<ListView>(false)?.DataContext;
                    object dataContextItem = button.VisualParentSearch<ListItemContentControl>()?.DataContext;

                    // The SMS view models are checked first and return even when the item matches
                    // none of their types.
                    if (dataContext is SmsSettingsViewModel smsSettingsMainViewModel)
                    {
                        if (dataContextItem is SmsForwardModel)
                        {
                            // The SMS edit commands receive the row model as a plain object; the
                            // type test here only picks which command gets it.
                            smsSettingsMainViewModel.EditSmsForwardCommand(dataContextItem);
                        }
                        else if (dataContextItem is AuthorizedPhoneNumberModel)
                        {
                            smsSettingsMainViewModel.EditAuthorizedPhoneNumberCommand(dataContextItem);
                        }
                        else if (dataContextItem is SmsNotificationModel)
                        {
                            smsSettingsMainViewModel.EditSmsNotificationCommand(dataContextItem);
                        }
                        else if (dataContextItem is SmsCustomMessageModel)
                        {
                            smsSettingsMainViewModel.EditSmsMessageCustomCommand(dataContextItem);
                        }

                        return;
                    }

                    if (dataContext is SmsSettingsTransmitterViewModel smsSettingsTransmitterViewModel)
                    {
                        if (dataContextItem is SmsForwardModel)
                        {
                            smsSettingsTransmitterViewModel.EditSmsForwardCommand(dataContextItem);
                        }
                        else if (dataContextItem is AuthorizedPhoneNumberModel)
                        {
                            smsSettingsTransmitterViewModel.EditAuthorizedPhoneNumberCommand(dataContextItem);
                        }
                        else if (dataContextItem is TransmitterSmsNotificationModel)
                        {
                            // The transmitter variant expects TransmitterSmsNotificationModel, not
                            // SmsNotificationModel.
                            smsSettingsTransmitterViewModel.EditSmsNotificationCommand(dataContextItem);
                        }
                        else if (dataContextItem is SmsCustomMessageModel)
                        {
                            smsSettingsTransmitterViewModel.EditSmsMessageCustomCommand(dataContextItem);
                        }

                        // As with the main SMS view model, a row type that matches no branch does
                        // nothing here and never reaches the checks below.
                        return;
                    }
                    
                    // Partition rows and null items skip this branch and fall through to the
                    // checks below.
                    if (dataContext is UserBaseViewModel userDeviceViewModel && dataContextItem != null && !(dataContextItem is CpxPartitionObservable))
                    {
                        // If the owner is a UserBaseViewModel but the row is null or a partition,
                        // the owner can still match one of the later branches.
                        userDeviceViewModel.NavigateConnectedDeviceCommand(dataContextItem);
                        return;
                    }

                    
                    if (dataContext is ConnectionSettingsBaseViewModel connectionViewModel)
                    {
                        // For connections and partitions, the item comes from the nearest Grid's
                        // DataContext instead of the row control.
                        dataContextItem = button.VisualParentSearch<Grid>()?.DataContext;
                        connectionViewModel.EditConnectionCommand(dataContextItem as Application.Core.Models.ConnectionBase);
                        return;
                    }
                    
                    if (dataContext is IPartitionHolderViewModel partitionHolderViewModel)
                    {
                        dataContextItem = button.VisualParentSearch<Grid>()?.DataContext;
                        // The Grid's DataContext is passed unchecked here and may be null when no
                        // Grid ancestor exists.
                        partitionHolderViewModel.NavigateConnectedPartitionCommand(dataContextItem);
                        return;
                    }
                    
                    if (dataContext is IHasConnectedDevicesViewModel hasConnectedDevicesViewModel)
                    {
                        // Unlike the partition branch, this passes the row control's DataContext
                        // as it is, which may be null.
                        hasConnectedDevicesViewModel.NavigateConnectedDeviceCommand(dataContextItem);
                        return;
                    }
                }
                catch (Exception)
                {
                }
        }
    }
}
