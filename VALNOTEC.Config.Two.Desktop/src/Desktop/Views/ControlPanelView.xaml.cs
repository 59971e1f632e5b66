/*
 * Hosts a control panel view model in its own window with RootDialog as its dialog host; closing
 * awaits the view model's close command, then publishes a CloseWindowMessage.
 */
using System;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.Messages;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    public partial class ControlPanelView : MvxWindowHost<ControlPanelViewModel>
    {
        public ControlPanelView()
        {
            InitializeComponent();
            // The base class shows this window's dialogs in DialogHost, so it must point at
            // RootDialog.
            DialogHost = RootDialog;
            Closed += ControlPanelView_Closed;
        }

        /// <summary>
        /// Closing the window stops the monitor and closes its view model.
        /// </summary>
        private async void ControlPanelView_Closed(object sender, EventArgs e)
        {
            if (DataContext is ControlPanelViewModel controlPanelViewModel)
            {
                await controlPanelViewModel.CloseCommand();
            }

            _messenger.Publish(new CloseWindowMessage(this, this));
        }
    }
}
