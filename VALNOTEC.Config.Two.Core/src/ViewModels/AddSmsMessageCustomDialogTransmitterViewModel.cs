/*
 * Edits the text of one custom SMS message and returns it, serving both adding and editing. The
 * screen is a list with a single text item sized by the device's custom message length count.
 * Prepare loads an existing message and relabels the button to Save. Initialize builds the list
 * and wires validation. AddCommand closes the dialog with the current text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class AddSmsMessageCustomDialogTransmitterViewModel : BaseDialogViewModel<SmsCustomMessageModel, SmsCustomMessageModel>
    {
        private IList<ListItemModel> _smsMessageGroup;
        private bool _isValid;
        public string AddButtonText { get; set; } = Resource.Add;

        private readonly TextListItemModel _messageText;
        private readonly IDataContext _context;

        public IList<ListItemModel> SmsMessageGroup
        {
            get => _smsMessageGroup;
            set { SetProperty(ref _smsMessageGroup, value); }
        }

        public bool IsValid
        {
            get => _isValid;
            set { SetProperty(ref _isValid, value); }
        }

        public AddSmsMessageCustomDialogTransmitterViewModel(IDataContext context)
        {
            _context = context;
            // The device's SmsCustomMessageLength count is passed to the text item's constructor,
            // which ties the editable field to that device setting.
            _messageText = new TextListItemModel(_context.ObservableDevice.Counts.SmsCustomMessageLength)
            {
                Text = Resource.SmsMessageText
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
            SmsMessageGroup = new List<ListItemModel>
            {
                _messageText
            };
        }

        private void AddActions()
        {
            // IsValid is recomputed whenever the text item reports a state change, and null or
            // empty text gives false.
            _messageText.ChangeStateAction = () =>
            {
                IsValid = !string.IsNullOrEmpty(_messageText.Value);
            };
            IsValid = !string.IsNullOrEmpty(_messageText.Value);
        }

        public override void Prepare(SmsCustomMessageModel parameter)
        {
            _messageText.Value = parameter.Message;

            AddButtonText = Resource.Save;
        }

        /// <summary>
        /// A new model holding only the current text is returned, so the prepared parameter is
        /// never modified.
        /// </summary>
        public async void AddCommand()
        {
            await CloseCommand(new SmsCustomMessageModel
            {
                Message = _messageText.Value
            });
        }
    }
}
