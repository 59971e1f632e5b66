/*
 * Turns clicks on the transmitter's SMS settings page into calls on its view model for four lists:
 * authorized numbers, SMS forwards, custom SMS messages and notifications. Each list pairs an edit
 * handler, which passes one entry, with a remove handler, which passes the whole selection, and
 * the view keeps no state of its own.
 */
namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's SMS settings page (SmsSettingsTransmitterViewModel). Edit (the button or a
    /// double-click) takes the list's selected entry, Remove all its selected entries.
    /// </summary>
    public partial class SmsSettingsTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmsSettingsTransmitterView"/> class.
        /// </summary>
        public SmsSettingsTransmitterView()
        {
            // Creates the four named lists from the XAML and hooks up these handlers; the lists
            // are null before this call.
            this.InitializeComponent();
        }

        /// <summary>
        /// The page's view model.
        /// </summary>
        private SmsSettingsTransmitterViewModel smsSettingsViewModel => (SmsSettingsTransmitterViewModel)this.DataContext;

        /// <summary>
        /// DataContext is cast on each click, so a DataContext of any other type throws here; with
        /// nothing picked, SelectedItem is null and is passed on as is.
        /// </summary>
        private void EditAuthorizedNumber_Click(object sender, RoutedEventArgs e) =>
            this.smsSettingsViewModel.EditAuthorizedPhoneNumberCommand(this.AuthorizedNumbersList.SelectedItem);

        /// <summary>
        /// SelectedItems is the list's live selection, so every picked number goes over in one
        /// call, and none picked gives an empty collection.
        /// </summary>
        private void RemoveAuthorizedNumbers_Click(object sender, RoutedEventArgs e) =>
            this.smsSettingsViewModel.RemoveAuthorizedPhonesAsyncCommand(this.AuthorizedNumbersList.SelectedItems);

        private void EditSmsForward_Click(object sender, RoutedEventArgs e) =>
            this.smsSettingsViewModel.EditSmsForwardCommand(this.SmsForwardsList.SelectedItem);

        private void RemoveSmsForwards_Click(object sender, RoutedEventArgs e) =>
            this.smsSettingsViewModel.RemoveSmsForwardAsyncCommand(this.SmsForwardsList.SelectedItems);

        private void EditSmsMessage_Click(object sender, RoutedEventArgs e) =>
            this.smsSettingsViewModel.EditSmsMessageCustomCommand(this.SmsMessagesList.SelectedItem);

        private void RemoveSmsMessages_Click(object sender, RoutedEventArgs e) =>
            this.smsSettingsViewModel.RemoveSmsMessageCustomCommand(this.SmsMessagesList.SelectedItems);

        private void EditSmsNotification_Click(object sender, RoutedEventArgs e) =>
            this.smsSettingsViewModel.EditSmsNotificationCommand(this.SmsNotificationsList.SelectedItem);

        private void RemoveSmsNotifications_Click(object sender, RoutedEventArgs e) =>
            this.smsSettingsViewModel.RemoveSmsNotificationsCommand(this.SmsNotificationsList.SelectedItems);
    }
}
