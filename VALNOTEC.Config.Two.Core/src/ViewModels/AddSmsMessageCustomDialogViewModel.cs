using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Enums;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog for adding or editing a custom SMS text. It closes with a new model that holds only
    /// the text.
    /// </summary>
    public class AddSmsMessageCustomDialogViewModel : BaseDialogViewModel<SmsCustomMessageModel, SmsCustomMessageModel>
    {
        private IList<ListItemModel> _smsMessageGroup;
        private bool _isValid;

        private readonly TextListItemModel _messageText;

        private readonly IDataContext _context;

        public IList<ListItemModel> SmsMessageGroup
        {
            get
            {
                return _smsMessageGroup;
            }
            set
            {
                SetProperty(ref _smsMessageGroup, value);
            }
        }

        public string AddButtonText { get; set; } = Application.Core.Resources.Resource.Add;

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                SetProperty(ref _isValid, value);
            }
        }

        public AddSmsMessageCustomDialogViewModel(IDataContext context)
        {
            _context = context;
            // The field length is capped by the device's SmsCustomMessageLength.
            _messageText = new TextListItemModel(_context.ObservableDevice.Counts.SmsCustomMessageLength)
            {
                Text = Application.Core.Resources.Resource.SmsMessageText,
            };
        }

        public override Task Initialize()
        {
            InitializeGroups();
            AddActions();
            return base.Initialize();
        }

        private void InitializeGroups()
        {
            SmsMessageGroup = new List<ListItemModel> { _messageText };
        }

        private void AddActions()
        {
            // Any non-empty text counts as valid, including whitespace only.
            _messageText.ChangeStateAction = () => IsValid = !string.IsNullOrEmpty(_messageText.Value);
        }

        /// <summary>
        /// In MvvmCross, Prepare runs before Initialize. A prefilled value is therefore set before
        /// the validation action is attached. Getting a parameter means edit mode, so the button
        /// reads Save.
        /// </summary>
        public override void Prepare(SmsCustomMessageModel parameter)
        {
            _messageText.Value = parameter.Message;
            IsValid = !string.IsNullOrEmpty(_messageText.Value);
            AddButtonText = Application.Core.Resources.Resource.Save;
        }

        public async void AddCommand()
        {
            await CloseCommand(new SmsCustomMessageModel() { Message = _messageText.Value });
        }
    }
}
