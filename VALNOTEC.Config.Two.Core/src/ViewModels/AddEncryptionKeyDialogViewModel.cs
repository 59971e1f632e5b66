using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog for an encryption key typed as hex or as text. The result is always the hex form.
    /// </summary>
    public class AddEncryptionKeyDialogViewModel : BaseDialogViewModel<AddEncryptionKeyDialogViewModel.AddEncryptionKeyDialogInputModel, string>
    {
        private readonly int MIN_LENGTH = 1;
        private int _hexMaxSize;
        private int _utf8MaxSize;
        private int _currentMaxSize;
        private string _encryptionKey;
        private bool _isHexChecked;
        private bool _isHexCheckedVisible;

        public int CurrentMaxSize
        {
            get => _currentMaxSize;
            set
            {
                SetProperty(ref _currentMaxSize, value);
                RaisePropertyChanged(() => Message);
                RaisePropertyChanged(() => IsValid);
            }
        }
        
        public string EncryptionKey
        {
            get => _encryptionKey;
            set
            {
                SetProperty(ref _encryptionKey, value);
                RaisePropertyChanged(() => Message);
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => IsCorrectHexString);
            }
        }

        /// <summary>
        /// In text mode the key is converted to hex for the result and the length check. In hex
        /// mode it is used as typed.
        /// </summary>
        private string HexEncryptionKey => _isHexChecked ? EncryptionKey : Converters.Utf8ToHex(EncryptionKey, _hexMaxSize);

        public bool IsCorrectHexString
        {
            // Checked only in hex mode; text input always passes this test.
            get => !IsHexChecked || Converters.IsCorrectHexUtf8String(_encryptionKey, _hexMaxSize);
        }
        
        public bool IsHexChecked
        {
            get => _isHexChecked;
            set
            {
                SetProperty(ref _isHexChecked, value);
                // Converts the current key to the other form so the same key survives the mode
                // change. EncryptionKey is raised afterwards.
                _encryptionKey = _isHexChecked
                    ? Converters.Utf8ToHex(EncryptionKey, _hexMaxSize)
                    : Converters.HexToUft8(EncryptionKey, _utf8MaxSize);
                CurrentMaxSize = _isHexChecked ? _hexMaxSize : _utf8MaxSize;
                RaisePropertyChanged(() => EncryptionKey);
            }
        }

        public bool IsHexCheckedVisible
        {
            get => _isHexCheckedVisible;
            set => SetProperty(ref _isHexCheckedVisible, value);
        }
        
        /// <summary>
        /// In text mode the hex form must be 1 to _hexMaxSize characters. In hex mode with the
        /// toggle shown, the same bounds go to the three-argument overload.
        /// </summary>
        public bool IsValid => IsHexChecked
            ? !IsHexCheckedVisible ? Functions.IsValidEncryptionKey(_encryptionKey, _hexMaxSize)
                : Functions.IsValidEncryptionKey(_encryptionKey, 1, _hexMaxSize)
            : HexEncryptionKey.Length <= _hexMaxSize && !(MIN_LENGTH > HexEncryptionKey.Length);
        
        /// <summary>
        /// Shows the limit of the current mode against the length as typed, not the hex length.
        /// </summary>
        public string Message => string.Format(Resource.SerialNumberLengthTemplate, _currentMaxSize,"", _encryptionKey.Length);

        public AddEncryptionKeyDialogViewModel()
        {
            EncryptionKey = string.Empty;
            // Runs while both max sizes are still 0, before Prepare supplies them.
            IsHexChecked = true;
        }

        public override void Prepare(AddEncryptionKeyDialogInputModel parameter)
        {
            _hexMaxSize = parameter.HexMaxSize;
            _utf8MaxSize = parameter.Utf8MaxSize;
            // Assigned to the field without conversion, so the incoming key is taken as hex, the
            // mode set in the constructor; a caller without a key (the monitoring pages) starts empty.
            _encryptionKey = parameter.EncryptionKey ?? string.Empty;
            IsHexCheckedVisible = parameter.IsHexCheckedVisible;
            // Also raises Message and IsValid now that the sizes are known.
            CurrentMaxSize = _isHexChecked ? _hexMaxSize : _utf8MaxSize;
        }

        public async void AddCommand()
        {
            await CloseCommand(HexEncryptionKey);
        }

        public class AddEncryptionKeyDialogInputModel
        {
            public int HexMaxSize { get; set; }
            public int Utf8MaxSize { get; set; }
            public bool IsHexCheckedVisible { get; set; }
            public string EncryptionKey { get; set; }
        }
    }
}
