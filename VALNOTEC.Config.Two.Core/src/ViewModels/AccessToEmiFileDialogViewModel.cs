using System.Collections.Generic;
using Application.Core.Services;
using Application.Core.Domain.Device.Contract;
using Application.Core.Domain.Emi;
using Application.Core.Domain.Emi.Emi300Models.EmiUsers;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using Application.Core.Utils;
using Application.Core.Resources;
using Application.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class AccessToEmiFileDialogViewModel : BaseDialogViewModel<EmiConfig, AccessToEmiFileResult>
    {
        #region Fields
        private bool _errorVisible;
        private ICollection<ListItemModel> _passwordGroup;
        private readonly PasswordTextListItemModel _serviceOrInstallerCode;        
        private readonly IMemoryMapService _memoryMapService;
        private readonly IConfigurationService _configurationService;
        #endregion

        #region Properties       
        private EmiConfig _emiConfig;
        public bool ErrorVisible
        {
            get => _errorVisible;
            set => SetProperty(ref _errorVisible, value);
        }

        public ICollection<ListItemModel> PasswordGroup
        {
            get => _passwordGroup;
            set => SetProperty(ref _passwordGroup, value);
        }
        #endregion

        #region Constructors

        public AccessToEmiFileDialogViewModel(
            IMemoryMapService memoryMapService, 
            IConfigurationService configurationService)
        {
            // The field is keyed by the ServiceCode entry, and Functions.IsCodeText checks its
            // typed value.
            _serviceOrInstallerCode = new PasswordTextListItemModel((int)MMCodes.ServiceCode)
            {
                Hint = Resource.EnterCode,
                Text = Resource.ServiceOrInstallerCode,
                IsVisible = true,
                CanPeek = true,
                ValueRegexAction = Functions.IsCodeText
            };

            _memoryMapService = memoryMapService;
            _configurationService = configurationService;

            PasswordGroup = new List<ListItemModel>
            {
                _serviceOrInstallerCode
            };
        }
        #endregion

        #region Methods
        /// <summary>
        /// Must run before OpenCommand, which passes the stored config to the access check.
        /// </summary>
        public override void Prepare(EmiConfig parameter)
        {
            _emiConfig = parameter;
        }
        #endregion

        #region Commands
        public async void OpenCommand()
        {
            // The typed code goes to the check unchanged.
            var result = _configurationService.AccessToEmiFromCode(_serviceOrInstallerCode.Value, _emiConfig);   
            if (result.IsCorrectCode)
            {
                // Only a correct code closes the dialog, returning the full result.
                await CloseCommand(result);
            }
            else
            {
                // A wrong code keeps the dialog open. Nothing here clears the flag, so the error
                // stays visible on later attempts.
                ErrorVisible = true;
            }
        }
        #endregion
    }
}
