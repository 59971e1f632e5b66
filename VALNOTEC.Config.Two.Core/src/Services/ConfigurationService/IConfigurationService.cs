using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Emi;
using Application.Core.Domain.MemoryMap;
using Application.Core.Models;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;

namespace VALNOTEC.Config.Two.Core.Services.ConfigurationService
{
    public interface IConfigurationService
    {
        BaseViewModel CurrentViewModel { get; set; }

        /// <summary>
        /// isEmiFile marks the content as an EMI file; GetFileContent takes the same flag.
        /// </summary>
        Task<bool> LoadConfiguration(byte[] fileContent, bool isEmiFile, string code, bool displayLoadMessage);

        /// <summary>
        /// The source comes both as a device and as an EMI config. The result is a dialog window,
        /// not a success flag.
        /// </summary>
        Task<IDialogWindow> MigrateConfiguration(
            IDevice deviceToImportFrom,
            EmiConfig emiConfigToImport,
            IDevice targetDevice);

        byte[] GetFileContent(bool isEmiFile);

        void PublishNewConfiguration(ConfigurationLoadedMessage loadedMessage);

        void UpdateTitle(string configFilePath, DeviceType deviceType, bool fromFile);

        ConfigurationTitle GetConfigurationTitle();

        WhatWasChangedModel GetWhatWasChanged(IDevice baseDevice, IDevice currentDevice);

        /// <summary>
        ///     Informs if the current state of config is a result of reRead. This is use to adjust GUI
        /// </summary>
        bool ConfigurationReRead { get; set; }

        global::Application.Core.Domain.MemoryMap.Config GetConfigClone(global::Application.Core.Domain.MemoryMap.Config backupConfig);

        AccessToEmiFileResult AccessToEmiFromCode(string code, EmiConfig emiConfig);

        /// <summary>
        /// These counters are settable from outside, so callers own resetting them.
        /// </summary>
        int DoneClearances { get; set; }
        int DonePreparations { get; set; }
        int DoneInitializations { get; set; }
    }
}
