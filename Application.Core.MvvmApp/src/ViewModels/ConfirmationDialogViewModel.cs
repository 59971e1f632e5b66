using System.Linq;
using System.Threading.Tasks;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Question dialog with up to three buttons. Actions holds the result of each button: the
    /// first entry is the main action, a middle entry of a three-entry list the second action, and
    /// the last entry the cancel button. A None entry hides its button. DialogAssistant fills the
    /// texts and actions; without it the dialog asks Yes or No.
    /// </summary>
    public class ConfirmationDialogViewModel : BaseDialogViewModel<object, DialogResult>
    {
        private string _confirmationMessage;
        private string _errorMessage;
        private DialogResult[] _actions;
        private string _labelAction1;
        private string _labelAction2;
        private string _labelCancel;
        private bool _defaultAction1;
        private bool _defaultCancel;

        public string ConfirmationMessage
        {
            get => _confirmationMessage;
            set => SetProperty(ref _confirmationMessage, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public DialogResult[] Actions
        {
            get => _actions;
            set
            {
                SetProperty(ref _actions, value);
                RaisePropertyChanged(() => HasAction1);
                RaisePropertyChanged(() => HasAction2);
                RaisePropertyChanged(() => HasCancel);
            }
        }

        public string LabelAction1
        {
            get => _labelAction1;
            set => SetProperty(ref _labelAction1, value);
        }

        public string LabelAction2
        {
            get => _labelAction2;
            set => SetProperty(ref _labelAction2, value);
        }

        public string LabelCancel
        {
            get => _labelCancel;
            set => SetProperty(ref _labelCancel, value);
        }

        /// <summary>
        /// The main action is the default button.
        /// </summary>
        public bool DefaultAction1
        {
            get => _defaultAction1;
            set => SetProperty(ref _defaultAction1, value);
        }

        /// <summary>
        /// The cancel button is the default button.
        /// </summary>
        public bool DefaultCancel
        {
            get => _defaultCancel;
            set => SetProperty(ref _defaultCancel, value);
        }

        public bool HasAction1 => Action1 != DialogResult.None;

        public bool HasAction2 => Action2 != DialogResult.None;

        public bool HasCancel => Cancel != DialogResult.None;

        private DialogResult Action1 => Actions != null && Actions.Length > 1 ? Actions[0] : DialogResult.None;

        private DialogResult Action2 => Actions != null && Actions.Length > 2 ? Actions[1] : DialogResult.None;

        private DialogResult Cancel => Actions != null && Actions.Length > 0 ? Actions.Last() : DialogResult.Cancel;

        public ConfirmationDialogViewModel()
        {
            _actions = new[] { DialogResult.Yes, DialogResult.None, DialogResult.No };
            _labelAction1 = Resource.Yes;
            _labelCancel = Resource.No1;
        }

        /// <summary>
        /// The dialog takes no navigation parameter; its texts and actions are set before it is
        /// shown.
        /// </summary>
        public override void Prepare(object parameter)
        {
            _logger.Info($"Confirmation dialog \"{Title}\" prepared");
        }

        public async void Action1Command()
        {
            await CloseCommand(Action1);
        }

        public async void Action2Command()
        {
            await CloseCommand(Action2);
        }

        public async void CancelCommand()
        {
            await CloseCommand(Cancel);
        }

        /// <summary>
        /// Closing the dialog without a button answers like the cancel button.
        /// </summary>
        public override Task CloseCommand()
        {
            return CloseCommand(Cancel);
        }
    }
}
