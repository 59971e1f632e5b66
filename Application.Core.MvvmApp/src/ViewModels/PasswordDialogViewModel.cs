using Application.Core.Models;
using Application.Core.Resources;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Asks for the code, password or serial number that the parameters' dialog type needs. The
    /// caller gets the filled parameters back, or null when the dialog is dismissed.
    /// </summary>
    public class PasswordDialogViewModel : BaseDialogViewModel<PasswordDialogParams, PasswordDialogParams>
    {
        private PasswordDialogParams _parameters;
        private string _extraInfo;
        private string _code;
        private string _password;
        private string _serialNumber;
        private bool _isFirstTry;

        public PasswordDialogParams Parameters
        {
            get => _parameters;
            private set => SetProperty(ref _parameters, value);
        }

        /// <summary>
        /// Extra text shown under the prompt, for example why the code was asked again.
        /// </summary>
        public string ExtraInfo
        {
            get => _extraInfo;
            set => SetProperty(ref _extraInfo, value);
        }

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string SerialNumber
        {
            get => _serialNumber;
            set => SetProperty(ref _serialNumber, value);
        }

        /// <summary>
        /// False after a wrong answer, so the view can say the previous try failed.
        /// </summary>
        public bool IsFirstTry
        {
            get => _isFirstTry;
            set => SetProperty(ref _isFirstTry, value);
        }

        public PasswordDialogType DialogType => Parameters?.DialogType ?? PasswordDialogType.Undefined;

        public bool AsksSerialNumber => DialogType == PasswordDialogType.SerialNumberAndCode
                                        || DialogType == PasswordDialogType.Osm
                                        || DialogType == PasswordDialogType.Usp20Osm;

        public bool AsksPassword => DialogType == PasswordDialogType.OsmPassword
                                    || DialogType == PasswordDialogType.OsmLogin
                                    || DialogType == PasswordDialogType.Usp20OsmPassword;

        public override string Title
        {
            get => base.Title ?? Resource.EnterCode;
            set => base.Title = value;
        }

        public override void Prepare(PasswordDialogParams parameter)
        {
            Parameters = parameter ?? new PasswordDialogParams();
            Code = Parameters.DeviceCode;
            Password = Parameters.Password;
            SerialNumber = Parameters.SerialNumber;
            IsFirstTry = Parameters.IsFirstTry;
            RaisePropertyChanged(() => DialogType);
            RaisePropertyChanged(() => AsksSerialNumber);
            RaisePropertyChanged(() => AsksPassword);
        }

        /// <summary>
        /// Returns the parameters with the entered values.
        /// </summary>
        public async void OkCommand()
        {
            Parameters.DeviceCode = Code ?? string.Empty;
            Parameters.Password = Password ?? string.Empty;
            Parameters.SerialNumber = SerialNumber ?? string.Empty;
            await CloseCommand(Parameters);
        }

        public async void CancelCommand()
        {
            TokenSource?.Cancel();
            await CloseCommand(null);
        }
    }
}
