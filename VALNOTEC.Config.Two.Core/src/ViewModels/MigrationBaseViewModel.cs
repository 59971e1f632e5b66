/*
 * Base dialog for migrating a saved configuration to another device type. Setting FilePath loads
 * the file, either as an EMI package or as a raw memory map, and builds a source device from it.
 * Setting the source device or its EMI configuration recomputes Devices, the supported device
 * types that can import from the source. The user picks a target with SetTargetDeviceCommand,
 * which enables CanMigrate, and MigrateCommand hands the source, its EMI configuration and the
 * target to the configuration service. Error, ConfigurationSource and the modification-time
 * strings describe the loaded file.
 */
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.ViewModels.NinjectSupport;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Emi;
using Application.Core.Domain.MemoryMap;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Logger = Application.Core.Utils.Logger;
using VALNOTEC.Config.Two.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract class MigrationBaseViewModel : BaseDialogViewModel<int, bool>, IMigrationViewModel
    {
        private readonly IConfigurationService _configurationService;
        private readonly IFileService _fileService;
        private string _error;
        private string _info;
        private string _lastModifyTime;
        private string _exactModifyDate;
        private string _configurationSource;
        private string _filePath;
        private IList<IDevice> _devices;
        private IDevice _fromDevice;
        private EmiConfig _fromEmiConfig;
        protected readonly IEmiService EmiService;
        protected readonly IDeviceService DeviceService;
        protected readonly IMemoryMapService MemoryMapService;
        private IDevice _targetDevice;
        /// <summary>
        /// Cached once in the constructor and used as the candidate set for migration targets.
        /// </summary>
        private readonly IList<IDevice> _allSupportedDevices;

        public string Error
        {
            get { return _error; }
            set { SetProperty(ref _error, value); }
        }

        public string Info
        {
            get { return _info; }
            set { SetProperty(ref _info, value); }
        }

        public string LastModifyTime
        {
            get { return _lastModifyTime; }
            set { SetProperty(ref _lastModifyTime, value); }
        }

        public string ExactModifyDate
        {
            get { return _exactModifyDate; }
            set { SetProperty(ref _exactModifyDate, value); }
        }

        public string ConfigurationSource
        {
            get { return _configurationSource; }
            set { SetProperty(ref _configurationSource, value); }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // Compared before SetProperty, because afterwards the field already equals the new
                // value. The file is reloaded only when the path actually changes.
                bool isChanged = !string.Equals(_filePath, value);
                SetProperty(ref _filePath, value);

                if (isChanged == true)
                {
                    RefreshAvaliableDevices();
                }
            }
        }

        public IList<IDevice> Devices
        {
            get { return _devices; }
            set { SetProperty(ref _devices, value); }
        }

        public IDevice FromDevice
        {
            get { return _fromDevice; }
            set
            {
                SetProperty(ref _fromDevice, value);
                // Every change of the source device recomputes the candidate targets.
                SetAvailableDevices();
            }
        }

        public EmiConfig FromEmiConfig
        {
            get { return _fromEmiConfig; }
            set
            {
                SetProperty(ref _fromEmiConfig, value);
                SetAvailableDevices();
            }
        }

        /// <summary>
        /// Computed from _targetDevice, so SetTargetDeviceCommand must raise its change
        /// notification by hand.
        /// </summary>
        public bool CanMigrate => this._targetDevice != null;

        public IDialogWindow MigrationResultDialog { get; private set; }
        public override string Title => Resource.Migration;

        protected MigrationBaseViewModel(IFileService fileService, IEmiService emiService, IMemoryMapService memoryMapService, IDeviceService deviceService,
            IConfigurationService configurationService)
        {
            this._configurationService = configurationService;
            this._fileService = fileService;
            EmiService = emiService;
            MemoryMapService = memoryMapService;
            DeviceService = deviceService;
            _configurationSource = Resource.Configuration;
            _allSupportedDevices = deviceService.GetAllSupportedDevices();
            InitInfo();
        }

        protected List<Step> BaseSteps { get; set; }

        /// <summary>
        /// Loads the file at FilePath and sets FromDevice, FromEmiConfig, Error,
        /// ConfigurationSource and the time strings. An empty path only clears FromDevice, which
        /// also clears Devices, and leaves the other properties as they were.
        /// </summary>
        protected void RefreshAvaliableDevices()
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                FromDevice = null;
                return;
            }

            Application.Core.Domain.MemoryMap.Config config = null;
            IDevice fromDevice = null;
            // Cleared before loading, so a failed load never leaves the previous file's EMI
            // configuration in place.
            FromEmiConfig = null;
            DateTime? modifyDate;
            modifyDate = null;

            try
            {
                byte[] data = _fileService.LoadBinaryFile(FilePath);

                modifyDate = _fileService.GetLastWriteTime(FilePath);

                if (IsEmiFile(FilePath))
                {
                    var emi = EmiService.Deserialize(data);
                    config = emi.Config;
                    fromDevice = DeviceService.CreateNewDevice(emi, AuthorizationType.Admin, true);
                    FromEmiConfig = emi;
                }
                else
                {
                    config = MemoryMapService.Deserialize(data);
                    fromDevice = DeviceService.CreateNewDevice(config, false); 
                }

                FromDevice = fromDevice;
            }
            catch
            {
                FromDevice = null;
            }

            if (config == null)
            {
                Error = Resource.CanNotLoadFile;
                FromEmiConfig = null;
                ConfigurationSource = Resource.Configuration;
            }
            else
            {
                // By this point, Devices has already been recomputed through the FromDevice
                // setter, so an empty list means no supported type imports from this source.
                if (fromDevice == null || Devices.Count == 0)
                {
                    string message = Resource.DeviceCannotBeMigrationSourceTemplate;
                    // This template is filled through "{1}", while the source template below uses
                    // "{0}".
                    Error = message.Replace("{1}", config.DeviceType.EnumDescriptionToString());
                }
                else
                {
                    Error = "";
                }

                ConfigurationSource = Resource.ConfigurationSourceTemplate.Replace("{0}", config.DeviceType.EnumDescriptionToString());
            }

            LastModifyTime = modifyDate.HasValue ? Resource.LastModifiedTemplate.Replace("{0}", Converters.ToRelativeDate(modifyDate.Value)) : string.Empty;
            // Short date, a comma, then long time, both in the current culture.
            ExactModifyDate = modifyDate.HasValue ? modifyDate.Value.ToShortDateString() + ", " + modifyDate.Value.ToLongTimeString() : string.Empty;
        }

        protected bool IsEmiFile(string fileName)
        {
            // This is a case-insensitive suffix test with no dot required. "a.emi" and "a.EMI"
            // both take the EMI path.
            return fileName.EndsWith("emi", StringComparison.OrdinalIgnoreCase);
        }

        public override void Prepare(int parameter) { }

        public override Task CloseCommand()
        {
            // Dismissing the dialog returns false.
            return base.CloseCommand(false);
        }

        public void SetTargetDeviceCommand(IDevice device)
        {
            this._targetDevice = device;
            this.RaisePropertyChanged(() => CanMigrate);
        }

        /// <summary>
        /// The result dialog is reset first so that a failed migration does not expose a stale one.
        /// The finally block closes with true even when MigrateConfiguration throws.
        /// </summary>
        public async void MigrateCommand()
        {
            this.MigrationResultDialog = null;
            try
            {
                this.MigrationResultDialog = await this._configurationService.MigrateConfiguration(FromDevice, this.FromEmiConfig, this._targetDevice);
            }
            finally
            {
                await CloseCommand(true);
            }
        }

        private void SetAvailableDevices()
        {
            if (_fromDevice == null)
            {
                Devices = null;
                return;
            }

            // Keeps the supported devices whose CanImportFrom list contains the source device's
            // type.
            Devices = _allSupportedDevices.Where(e => e.Properties.CanImportFrom.Contains(_fromDevice.Type)).ToList();
        }

        private void InitInfo()
        {
            // Builds the distinct union of all importable source types, one per line. For example,
            // if A imports from X and Y and B imports from Y, the list is X then Y.
            var allDevices = DeviceService.GetAllSupportedDevices();
            var allAvailableDevicesTypes = new HashSet<DeviceType>();
            foreach (var device in allDevices)
            {
                foreach (var canImport in device.Properties.CanImportFrom)
                {
                    allAvailableDevicesTypes.Add(canImport);
                }
            }


            Info = Resource.MigrationBetweenSelectedDeviceTypes + Environment.NewLine +
                Resource.SupportedTypes + ":" + Environment.NewLine + string.Join(Environment.NewLine,
                    allAvailableDevicesTypes.Select(e => e.EnumDescriptionToString()));
        }
    }
}
