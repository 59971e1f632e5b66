using Application.Core.Exceptions;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Device;
using Application.Core.Domain.Emi;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Models.Emi;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Application.Core.Services;
using Application.Core.DataContext;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.SmartDevices;
using Application.Core.Enums;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;
using Application.Core.Utils;
using NLog;
using Application.Core.Domain.Connection;
using Application.Core.MvvmApp.Converters;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.Services.EventLogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace VALNOTEC.Config.Two.Core.Services.ConfigurationService
{
  public class ConfigurationService : IConfigurationService
  {
    private ConfigurationTitle _currentConfigurationTitle;
    private readonly IMvxMessenger _messenger;
    private readonly IMvxNavigationService _navigationService;
    private readonly ILogger _logger;
    private readonly IMemoryMapService _memoryMapService;
    private readonly IDeviceService _deviceService;
    private readonly IAssetsService _assetsService;
    private readonly IDataContext _context;
    private readonly IEmiService _emiService;
    private readonly IEventMonitoringService _eventMonitoringService;
    private bool askedForCode = false;

    public int DoneClearances { get; set; }
    public int DonePreparations { get; set; }
    public int DoneInitializations { get; set; }
    public bool ConfigurationReRead { get; set; } = true;

    public ConfigurationService(
      IMvxMessenger messenger,
      IAssetsService assetsService,
      IMvxNavigationService navigationService,
      IMemoryMapService memoryMapService,
      IEmiService emiService,
      IDataContext context,
      IDeviceService deviceService,
      IEventMonitoringService eventMonitoringService
    )
    {
      _messenger = messenger;
      _navigationService = navigationService;
      _memoryMapService = memoryMapService;
      _emiService = emiService;
      _assetsService = assetsService;
      _context = context;
      _deviceService = deviceService;
      _eventMonitoringService = eventMonitoringService;
      _logger = LogManager.GetCurrentClassLogger();
    }

    public byte[] GetFileContent(bool isEmiFile)
    {
      if (isEmiFile)
      {
        var outputEmiModel = GetEmiConfigInputModel();

        var fileContent = _emiService.Serialize(outputEmiModel);

        return fileContent;
      }
      else
      {
        var fileContent = _memoryMapService.Serialize(_context.FileContext.Config);

        return fileContent;
      }
    }

    /// <summary>
    /// Firmware and serial number are left empty. For CPX devices, wireless devices are listed as
    /// inputs, then outputs, remote controllers and smart tags, in that order. Other devices leave
    /// those lists unset.
    /// </summary>
    private EmiConfigInputModel GetEmiConfigInputModel()
    {
      var device = _context.FileContext;
      var outputEmiModel = new EmiConfigInputModel
      {
        Firmware = string.Empty,
        SerialNumber = string.Empty,
        Type = device.Type.ToString(),
        Config = device.Config,
        UseBasicUsers = device.Properties.Support.UserOldSnapCommands,
        HasJsonConfiguration = device.Properties.Support.EmiJsonConfiguration
      };

      if (device is ICpxDevice cpxDevice)
      {
        var allWirelessDevices = cpxDevice.WirelessInputs.Select(e=>e.WirelessDevice).ToList();
        var outputs = cpxDevice.WirelessOutputs.Select(e=>e.WirelessDevice).ToList();
        allWirelessDevices.AddRange(outputs);
        var remoteControllers = cpxDevice.RemoteControllers.Select(e=>e.WirelessDevice).ToList();
        allWirelessDevices.AddRange(remoteControllers);
        var smartTags = cpxDevice.SmartTags.Select(e=>e.WirelessDevice).ToList();
        allWirelessDevices.AddRange(smartTags);

        outputEmiModel.WirelessDevices = allWirelessDevices;
        var allSmartDevices = cpxDevice.SmartDevices.ToList();
        outputEmiModel.SmartDevices = allSmartDevices;
        outputEmiModel.Users = cpxDevice.Users;
        outputEmiModel.SmartHomeConfiguration = cpxDevice.SmartHomeConfiguration;
      }

      return outputEmiModel;
    }

    /// <summary>
    /// Runs the three configuration messages in a fixed order and waits after each of the first
    /// two, so every subscriber finishes clearing before any prepares, and finishes preparing
    /// before any initializes.
    /// </summary>
    public void PublishNewConfiguration(ConfigurationLoadedMessage loadedMessage)
    {
      // Counters are reset first so counts left over from an earlier load cannot end a wait early.
      DoneClearances = DonePreparations = DoneInitializations = 0;
      // Subscriber counts are taken before publishing. Each wait ends only once handlers have
      // raised the matching Done counter to that number.
      var requiredClearances = _messenger.CountSubscriptionsFor<ClearConfigurationMessage>();
      var requiredPreparations = _messenger.CountSubscriptionsFor<PrepareApplicationToNewConfigurationMessage>();
      var requiredInitializations = _messenger.CountSubscriptionsFor<NewConfigurationMessage>();

      _messenger.Publish(new ClearConfigurationMessage(this));
      WindowHelper.WaitUntil(() => DoneClearances >= requiredClearances, 50);
      _messenger.Publish(new PrepareApplicationToNewConfigurationMessage(this));
      WindowHelper.WaitUntil(() => DonePreparations >= requiredPreparations, 50);
      _messenger.Publish(new NewConfigurationMessage(this));
      // Blocks the calling thread for a fixed 100 ms pause before the loaded message is published.
      // No counter is checked for the initialization step.
      var tmpTask = Task.Run(async () => await Task.Delay(100));
      tmpTask.Wait();
      _messenger.Publish(loadedMessage);
    }

    public void UpdateTitle(string configFilePath, DeviceType deviceType, bool fromFile)
    {
      var fileName = Resource.New2;
      if (configFilePath != null)
      {
        fileName = Path.GetFileNameWithoutExtension(configFilePath);

        var directoryName = Path.GetDirectoryName(configFilePath);
        // GetTempPath ends with a separator and GetDirectoryName drops it, so this compares equal
        // to the directory part of a file inside the temp folder.
        var tmpPath = Path.GetDirectoryName(Path.GetTempPath());
        if (directoryName == tmpPath)
        {
          // For files in the temp folder, everything up to and including ".tmp." is removed. For
          // example "ab12.tmp.Panel1.cfg" gives "ab12.tmp.Panel1", ".tmp." is found at 4, 4 + 5 =
          // 9, and the title becomes "Panel1". Without the pattern, findStart stays -1 and the
          // name is kept.
          var pattern = ".tmp.";
          var findStart = fileName.IndexOf(pattern);
          if (findStart != -1)
          {
            findStart += pattern.Length;
          }

          if (findStart >= 0 && findStart <= fileName.Length)
          {
            fileName = fileName.Remove(0, findStart);
          }
        }
      }

      // Without a file, the description gets an "S/N: " prefix.
      var serialNumberPrefix = fromFile ? "" : "S/N: ";

      var title = new EnumDescriptionToStringConverter().Convert(deviceType, typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture).ToString();

      _currentConfigurationTitle = new ConfigurationTitle
      {
        Title = title,
        Description = $"{serialNumberPrefix}{fileName}"
      };
      WindowHelper.CurrentConfigName = fileName;
      _messenger.Publish(new UpdateTitleMessage(this, _currentConfigurationTitle));
    }

    public ConfigurationTitle GetConfigurationTitle()
    {
      return _currentConfigurationTitle;
    }

    public BaseViewModel CurrentViewModel { get; set; }

    /// <summary>
    /// A code passed in is tried first. If it is wrong, the user is prompted instead of failing at
    /// once. Returns null when the prompt is refused or gives a wrong code.
    /// </summary>
    private async Task<AccessToEmiFileResult> CheckEmiAuthorizationType(EmiConfig emiConfig, string code)
    {
      AccessToEmiFileResult res = null;
      if (code != null)
      {
        res = AccessToEmiFromCode(code, emiConfig);
        if (!res.IsCorrectCode)
          code = null;
      }

      if (code == null)
      {
        // Makes LoadConfiguration show the success message whenever the user was prompted.
        askedForCode = true;
        res = await CheckCode(emiConfig);
        
        if (res == null || !res.IsCorrectCode)
          return null;
      }

      return res;
    }

    public async Task<bool> LoadConfiguration(byte[] fileContent, bool isEmiFile, string code, bool displayLoadMessage = false)
    {
      // Read before loading starts so the failure message goes out only when loading began from
      // the start view.
      var fromStartView = WindowHelper.InStartView;

      // Reset on each call because CheckEmiAuthorizationType sets it for the current load only.
      askedForCode = false;

      try
      {
        IDevice device;
        if (isEmiFile)
        {
          var emiConfig = _emiService.Deserialize(fileContent);

          var res = await CheckEmiAuthorizationType(emiConfig, code);
          if (res == null)
            return false;

          device = _deviceService.CreateNewDevice(emiConfig, res.AuthorizationType, true);

          // Only EMI files are checked for device support here.
          if (!device.Supported)
          {
            throw new NotSupportedDeviceException(device.Type);
          }
        }
        else
        {
          var config = _memoryMapService.Deserialize(fileContent, true);
          device = _deviceService.CreateNewDevice(config, false);
        }

        if (askedForCode)
          displayLoadMessage = true;

        SetLoadedConfiguration(device, displayLoadMessage);
      }
      catch (NotSupportedDeviceException ex)
      {
        _logger.Error($"Device is not supported {ex}");

        _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.DeviceIsNotSupported)));

        if (fromStartView)
          _messenger.Publish(new ConfigurationFailedToInitializeMessage(this));

        return false;
      }
      catch (Exception ex)
      {
        _logger.Error($"Cannot load configuration {ex}");
        var viewModel = ErrorInfoDialog(Resource.ReadingConfiguration, Resource.CanNotLoadFile);

        await _navigationService.Navigate(viewModel);

        if (fromStartView)
          _messenger.Publish(new ConfigurationFailedToInitializeMessage(this));

        return false;
      }

      // Set only on success; every failure path returns before reaching it.
      ConfigurationReRead = true;

      return true;
    }

    /// <summary>
    /// Does nothing and returns false for a null device.
    /// </summary>
    private bool SetLoadedConfiguration(IDevice device, bool displayLoadMessage)
    {
      var res = false;
      if (device != null)
      {
        // The current context is replaced before the observable device is built and before
        // messages go out, so subscribers read the new device.
        _context.CurrentContext = device;
        var logs = _eventMonitoringService.GetEvents(device);
        _context.ObservableDevice = ObservableDeviceFactory.Create(device, logs);
        PublishNewConfiguration(new ConfigurationLoadedMessage(this, true, true, false));

        if (displayLoadMessage)
        {
          _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.ConfigurationLoadedSuccefully)));
        }

        _messenger.Publish(new ConfigurationFullyInitializedMessage(this));
        res = true;
      }

      return res;
    }

    /// <summary>
    /// Builds the target model's blank configuration from its asset file and imports the EMI data
    /// into it. Returns the migration warning dialog, or an error dialog on failure, for the caller
    /// to show. Without a source device, nothing is loaded and null is returned.
    /// </summary>
    public async Task<IDialogWindow> MigrateConfiguration(IDevice deviceToImportFrom, EmiConfig emiConfigToImport, IDevice targetDevice)
    {
      var fromStartView = WindowHelper.InStartView;

      askedForCode = false;
      IDialogWindow window = null;

      try
      {
        List<WirelessDevice> missingWirelessDevices = null;
        IDevice device = null;
        if (deviceToImportFrom != null)
        {
          // No code is passed, so the user is always asked unless the file still holds the default
          // service code.
          var res = await CheckEmiAuthorizationType(emiConfigToImport, null);
          if (res == null)
            return window;

          var blankFile = targetDevice.Properties.BlankFileName;
          var fileContent = _assetsService.GetResourceTextAssets(blankFile);

          var emptyDevice = _deviceService.DeserializeDevice(targetDevice.Type, fileContent);

          device = _deviceService.CreateNewDeviceWithImport(emptyDevice.Config, emiConfigToImport, res.AuthorizationType, out missingWirelessDevices);

          if (device != null)
          {
            string missingWirelessDevicesMessage = null;
            if (missingWirelessDevices.Count > 0)
            {
              var missingWirelessDevicesList = new List<string>();
              foreach (var wirelessDevice in missingWirelessDevices)
              {
                missingWirelessDevicesList.Add($@"{wirelessDevice.Name} {wirelessDevice.TypeAndSerialNumber}");
              }

              // One missing wireless device per line, as name then type and serial number. Stays
              // null when none are missing.
              missingWirelessDevicesMessage = String.Join("\n", missingWirelessDevicesList.ToArray());
            }

            string[] args = new string[] { deviceToImportFrom.Type.ToString(), missingWirelessDevicesMessage };
            window = DialogAssistant.AskUser(DialogType.MigrationWarning, args);
          }
        }

        SetLoadedConfiguration(device, true);
      }
      catch (Exception ex)
      {
        _logger.Error($"Cannot migrate configuration {ex}");

        window = ErrorInfoDialog(Resource.Migration, Resource.MigrationFailed);

        if (fromStartView)
          _messenger.Publish(new ConfigurationFailedToInitializeMessage(this));
      }

      return window;
    }

    private BaseDialogViewModel ErrorInfoDialog(string title, string message)
    {
      var viewModel = Mvx.IoCProvider.IoCConstruct<InfoDialogViewModel>();
      viewModel.Title = title;
      viewModel.InfoMessage = message;
      viewModel.IsError = true;
      viewModel.DisplayConnectionButton = false;

      return viewModel;
    }

    /// <summary>
    /// Parameter groups are copied from the base first, so group comparisons below match parameters
    /// by type and index rather than by whatever groups the current configuration carries.
    /// Detector, user and smart device checks apply only when both devices are CPX and stay false
    /// otherwise.
    /// </summary>
    public WhatWasChangedModel GetWhatWasChanged(IDevice baseDevice, IDevice currentDevice)
    {
      SyncParamGroups(baseDevice, currentDevice);

      var detectorsGroupWasChanged = false;
      var usersGroupWasChanged = false;
      var smartDevicesChanged = false;
      if (baseDevice is ICpxDevice baseCpx)
      {
        if (currentDevice is ICpxDevice currentCpx)
        {
          detectorsGroupWasChanged = currentDevice != null && DetectorsGroupWasChanged(baseCpx, currentCpx);
          usersGroupWasChanged = currentDevice != null && UsersGroupWasChanged(baseCpx, currentCpx);
          smartDevicesChanged = currentDevice != null && SmartDevicesChanged(baseCpx, currentCpx);
        }
      }

      var systemConfigurationWasChanged = currentDevice != null && SystemConfigurationWasChanged(baseDevice, currentDevice);

      return new WhatWasChangedModel
      {
        DetectorsGroup = detectorsGroupWasChanged,
        SystemConfiguration = systemConfigurationWasChanged,
        UsersGroup = usersGroupWasChanged,
        SmartDevices = smartDevicesChanged
      };
    }

    /// <summary>
    /// Copies each base parameter's Group onto the current parameter with the same type and index.
    /// The key looks like "{type}.12". Current parameters with no match keep their group, and the
    /// collection is refilled in its original order.
    /// </summary>
    private void SyncParamGroups(IDevice baseDevice, IDevice currentDevice)
    {
      var paramsLookup = new Dictionary<string, Param>();
      foreach (var paramType in Enum.GetValues(typeof(ParamType)).Cast<ParamType>())
      {
        foreach (var baseParam in baseDevice.Config.GetParams(paramType).Params)
        {
          var key = $"{paramType}.{baseParam.Index}";
          // For a repeated index within a type, the last base parameter wins.
          paramsLookup[key] = baseParam;
        }

        var currentParamCollection = currentDevice.Config.GetParams(paramType);
        var currentParams = currentParamCollection.Params.ToArray();
        currentParamCollection.Params.Clear();
        foreach (var currentParam in currentParams)
        {
          var key = $"{paramType}.{currentParam.Index}";
          if (paramsLookup.ContainsKey(key))
          {
            currentParam.Group = paramsLookup[key].Group;
          }

          currentParamCollection.Params.Add(currentParam);
        }
      }
    }

    /// <summary>
    /// Deep copy by a serialize and deserialize round trip, so the clone shares no objects with the
    /// backup.
    /// </summary>
    public global::Application.Core.Domain.MemoryMap.Config GetConfigClone(global::Application.Core.Domain.MemoryMap.Config backupConfig)
    {
      var serialized = _memoryMapService.Serialize(backupConfig);
      var clonedConfig = _memoryMapService.Deserialize(serialized, false);

      return clonedConfig;
    }

    private bool SmartDevicesChanged(ICpxDevice firstDevice, ICpxDevice secondDevice)
    {
      // Count checks come first because Zip stops at the shorter sequence. Once counts match,
      // every rule and scene is paired.
      if (firstDevice.SmartDevices.Count != secondDevice.SmartDevices.Count)
        return true;

      if (firstDevice.SmartHomeConfiguration.Rules.Count != secondDevice.SmartHomeConfiguration.Rules.Count)
        return true;

      if (firstDevice.SmartHomeConfiguration.Scenes.Count != secondDevice.SmartHomeConfiguration.Scenes.Count)
        return true;

      // Rules are compared pairwise in order. A reordered list counts as changed.
      foreach (var item in firstDevice.SmartHomeConfiguration.Rules.Zip(secondDevice.SmartHomeConfiguration.Rules, Tuple.Create))
      {
        if (!item.Item1.Equals(item.Item2))
          return true;
        else
        {
          if (item.Item1.Actions.Count() != item.Item2.Actions.Count())
            return true;
          if (item.Item1.Events.Count() != item.Item2.Events.Count())
            return true;
        }
      }

      foreach (var item in firstDevice.SmartHomeConfiguration.Scenes.Zip(secondDevice.SmartHomeConfiguration.Scenes, Tuple.Create))
      {
        if (!item.Item1.Equals(item.Item2))
          return true;
        else
        {
          if (item.Item1.Actions.Count() != item.Item2.Actions.Count())
            return true;
        }
      }

      var diffs = firstDevice.SmartDevices.DifferenceWith(secondDevice.SmartDevices);
      if (diffs.Any())
      {
        _logger.Warn($"Differences: {diffs.Count()}");
        return true;
      }

      return false;
    }

    /// <summary>
    /// Counts are compared before element differences so a size change is reported without diffing.
    /// Wireless group parameters are checked last.
    /// </summary>
    private bool DetectorsGroupWasChanged(ICpxDevice firstDevice, ICpxDevice secondDevice)
    {
      if (firstDevice.WirelessInputs.Count != secondDevice.WirelessInputs.Count)
        return true;

      if (firstDevice.WirelessOutputs.Count != secondDevice.WirelessOutputs.Count)
        return true;

      var diffs = firstDevice.WirelessInputs.DifferenceWith(secondDevice.WirelessInputs);
      if (diffs.Any())
      {
        _logger.Warn($"Differences: {diffs.Count()}");
        return true;
      }

      var outputDiffs = firstDevice.WirelessOutputs.DifferenceWith(secondDevice.WirelessOutputs);
      if (outputDiffs.Any())
      {
        _logger.Warn($"Differences: {outputDiffs.Count()}");
        return true;
      }

      if (!firstDevice.Config.ParamsGroupMatches(secondDevice.Config, ParamGroup.DevicesWithZone))
        return true;

      return false;
    }

    /// <summary>
    /// Users, remote controllers and smart tags, then user group parameters. Any one difference is
    /// enough.
    /// </summary>
    private bool UsersGroupWasChanged(ICpxDevice firstDevice, ICpxDevice secondDevice)
    {
      if (firstDevice.Users.Count != secondDevice.Users.Count)
        return true;

      if (firstDevice.RemoteControllers.Count != secondDevice.RemoteControllers.Count)
        return true;

      if (firstDevice.SmartTags.Count != secondDevice.SmartTags.Count)
        return true;

      var diffRemoteControllers = firstDevice.RemoteControllers.DifferenceWith(secondDevice.RemoteControllers);
      if (diffRemoteControllers.Any())
      {
        _logger.Warn($"Differences: {diffRemoteControllers.Count()}");
        return true;
      }

      var diffUsers = firstDevice.Users.DifferenceWith(secondDevice.Users);
      if (diffUsers.Any())
      {
        _logger.Warn($"Differences: {diffUsers.Count()}");
        return true;
      }

      var diffsSmartTags = firstDevice.SmartTags.DifferenceWith(secondDevice.SmartTags);
      if (diffsSmartTags.Any())
      {
        _logger.Warn($"Differences: {diffsSmartTags.Count()}");
        return true;
      }

      if (!firstDevice.Config.ParamsGroupMatches(secondDevice.Config, ParamGroup.Users))
        return true;

      return false;
    }

    /// <summary>
    /// Monitoring events are compared only when both devices are CPX. System configuration
    /// parameters are compared for every device type.
    /// </summary>
    private bool SystemConfigurationWasChanged(IDevice firstDevice, IDevice secondDevice)
    {
      if (firstDevice is ICpxDevice firstConfigCpxDevice)
      {
        if (secondDevice is ICpxDevice secondConfigCpxDevice)
        {
          var monitoringEventsDiff = firstConfigCpxDevice.MonitoringEvents.Events.DifferenceWith(secondConfigCpxDevice.MonitoringEvents.Events);
          if (monitoringEventsDiff.Any())
            return true;
        }
      }

      if (!firstDevice.Config.ParamsGroupMatches(secondDevice.Config, ParamGroup.Settings))
        return true;

      return false;
    }

    /// <summary>
    /// A file whose service code is still the model's default opens with Service access and no
    /// prompt. Otherwise the access dialog decides, and the caller treats a null result as refusal.
    /// </summary>
    private async Task<AccessToEmiFileResult> CheckCode(
      EmiConfig emiConfig)
    {
      var deviceType = _deviceService.GetDeviceType(emiConfig.Config);
      var device = _deviceService.CreateNewDevice(deviceType);
      if (device is ICpxDevice)
      {
        var cpxCodeParam = _memoryMapService.GetParam<CpxServiceCode>(emiConfig.Config);
        if (cpxCodeParam .Value == Constants.DefaultCpxCode)
        {
          return new AccessToEmiFileResult { IsCorrectCode = true, AuthorizationType = AuthorizationType.Admin };
        }
      }
      else if (device is ITransmitterDevice)
      {
        var transmitterCodeParam = _memoryMapService.GetParam<TransmitterServiceCode>(emiConfig.Config);
        if (transmitterCodeParam.Value == Constants.DefaultTransmitterCode)
        {
          return new AccessToEmiFileResult { IsCorrectCode = true, AuthorizationType = AuthorizationType.Admin };
        }
      }
      var viewModel = Mvx.IoCProvider.IoCConstruct<AccessToEmiFileDialogViewModel>();
      viewModel.Title = Resource.AccessToFile;

      var res = await _navigationService.Navigate<EmiConfig, AccessToEmiFileResult>(viewModel, emiConfig);

      return res;
    }
    
    public AccessToEmiFileResult AccessToEmiFromCode(string code, EmiConfig emiConfig)
    {
      var deviceType = _deviceService.GetDeviceType(emiConfig.Config);
      var device = _deviceService.CreateNewDevice(deviceType);
      string serviceCode = string.Empty;
      string installerCode = string.Empty;
      if (device is ICpxDevice)
      {
        serviceCode = _memoryMapService.GetParam<CpxServiceCode>(emiConfig.Config).Value;
        installerCode = _memoryMapService.GetParam<CpxInstallerCode>(emiConfig.Config).Value;
      }
      else if (device is ITransmitterDevice)
      {
        serviceCode = _memoryMapService.GetParam<TransmitterServiceCode>(emiConfig.Config).Value;
        installerCode = _memoryMapService.GetParam<TransmitterInstallerCode>(emiConfig.Config).Value;
      }

      AccessToEmiFileResult res = null;

      // The installer code is checked before the service code, so if both are equal the result is
      // Installation access. A code matching neither gives IsCorrectCode false with User access.
      if (code == installerCode)
      {
        res = new AccessToEmiFileResult { IsCorrectCode = true, AuthorizationType = AuthorizationType.Installer };
      }
      else if (code == serviceCode)
      {
        res = new AccessToEmiFileResult { IsCorrectCode = true, AuthorizationType = AuthorizationType.Admin };
      }
      else
      {
        res = new AccessToEmiFileResult { IsCorrectCode = false, AuthorizationType = AuthorizationType.None };
      }

      return res;
    }
  }
}
