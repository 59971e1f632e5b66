namespace Application.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Application.Core.Domain.Connection;
    using Application.Core.Domain.Device;
    using Application.Core.Domain.Device.CpxDevice;
    using Application.Core.Domain.History;
    using Application.Core.Domain.Inputs;
    using Application.Core.Domain.MemoryMap;
    using Application.Core.Domain.MemoryMap.Params;
    using Application.Core.Domain.Outputs;
    using Application.Core.Domain.RemoteController;
    using Application.Core.Domain.Snap;
    using Application.Core.Domain.Snap.Packets;
    using Application.Core.Domain.SmartDevices;
    using Application.Core.Domain.SmartTag;
    using Application.Core.Domain.Users;
    using Application.Core.Domain.WirelessDevices;
    using Application.Core.Exceptions;
    using Application.Core.Factories;
    using Application.Core.Interfaces;
    using Application.Core.Models;
    using Application.Core.Resources;
    using Application.Core.Jallanor;
    using Application.Core.Jallanor.Domain.Configuration;
    using Application.Core.Jallanor.Domain.MultiData;
    using Application.Core.Jallanor.Domain.Scenes;
    using Application.Core.Utils;
    using Application.Core.Utils.BinaryReadersWriters;
    using Newtonsoft.Json;
    using NLog;

    /// <summary>
    /// Connection service for the Snap protocol. Each operation opens the port, asks the user for
    /// the panel code, authenticates and closes again. The progress counters and feedback callbacks
    /// are instance fields overwritten by each call, so one instance runs one operation at a time.
    /// </summary>
    public class SnapConnectionService : IConnectionService
    {
        /// <summary>
        /// The logger for this type.
        /// </summary>
        private readonly Logger logger;

        private readonly ISnapService snapService;

        private readonly ISerialPortAdapter serialPortAdapter;

        private readonly IDeviceService deviceService;

        private readonly IWirelessDeviceService wirelessDeviceService;

        private readonly IFirmwareService firmwareService;

        private readonly IBinarySerializeService binarySerializeService;

        private readonly IJallanorService _jallanorService;

        private readonly IAppConfigurationService appConfiguration;

        private readonly ICrcService crcService;

        private readonly IMemoryMapService memoryMapService;

        private double snapProgress;

        /// <summary>
        /// Shared by all phases. Each phase resets snapProgress to 0 and sets this maximum before
        /// counting.
        /// </summary>
        private double snapProgressMax = 100;

        /// <summary>
        /// Set from the current call's feedback before use. Operations that never assign it leave
        /// the previous call's callback in place.
        /// </summary>
        private Action<UniversalValue> updateConnectionStep;

        private Action<IDevice> updateDeviceSteps;

        private ConnectionFeedbackModel feedbackModel;

        private ISmartDeviceService _smartDeviceService;

        public SnapConnectionService(
            IMemoryMapService memoryMapService,
            ISnapService snapService,
            IDeviceService deviceService,
            ISerialPortAdapter serialPortAdapter,
            IWirelessDeviceService wirelessDeviceService,
            IAppConfigurationService appConfiguration,
            ICrcService crcService,
            ISmartDeviceService smartDeviceService,
            IFirmwareService firmwareService,
            IBinarySerializeService binarySerializeService,
            IJallanorService jallanorService)
        {
            this.serialPortAdapter = serialPortAdapter;
            this.snapService = snapService;
            this.deviceService = deviceService;
            this.wirelessDeviceService = wirelessDeviceService;
            this.appConfiguration = appConfiguration;
            this.crcService = crcService;
            this._smartDeviceService = smartDeviceService;
            this.firmwareService = firmwareService;
            this.binarySerializeService = binarySerializeService;
            this._jallanorService = jallanorService;
            this.memoryMapService = memoryMapService;

            this.logger = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Returns the connected device even when it is unsupported. Any failure is caught and
        /// leads to a null result instead of an exception.
        /// </summary>
        public IDevice GetConnectedDevice()
        {
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;
            IDevice resultDevice = null;

            var feedback = new ConnectionFeedbackModel()
            {
                ReceivedMessageFromDevice = () => { }
            };

            // With Miniprog, the port is not closed before opening, and TryDoingAction takes its
            // Miniprog branch.
            this.TryDoingAction(() =>
            {
                try
                {
                    this.StartConnection(CancellationToken.None, feedback, !isMiniProg, true);
                    resultDevice = this.snapService.GetDevice();
                }
                catch
                {
                    this.EndConnection(isMiniProg);
                }
            }, !isMiniProg, isMiniProg);

            return resultDevice;
        }

        public ConnectionSteps GetConnectionSteps(ConnectionTaskType taskType, IDevice device = null)
        {
            return ConnectionService.ConnectionStepsHelper.GetConnectionSteps(ConnectionService.ConnectionStepsHelper.ConnectionChannel.Snap, taskType, device);
        }

        public void RegisterWirelessDevice(ConnectionInputModel inputModel, WirelessDeviceBase wirelessDeviceBase)
        {
            this.TryDoingAction(() =>
            {
                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback);

                this.snapService.AddDetector(wirelessDeviceBase);
            });
        }

        public KeeloqFrameSBase GetWirelessDeviceSerialNumber(ConnectionInputModel inputModel)
        {
            KeeloqFrameSBase result = null;
            var exitCode = -1;

            this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;

            try
            {
                this.updateConnectionStep(ConnectionStep.Connecting);

                var task = Task.Run(() =>
                {
                    // The port is always closed before opening here, regardless of connection
                    // type, and unsupported devices are rejected.
                    this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, true, false);
                    this.snapService.StartListening();
                    this.updateConnectionStep(ConnectionStep.DetectingDevice);

                    // Polls once a second until the panel reports a received wireless frame. The
                    // loop has no own timeout and relies on ListenWirelessDevice throwing.
                    while (result == null)
                    {
                        Thread.Sleep(1000);
                        result = this.snapService.ListenWirelessDevice();
                    }
                }, inputModel.Token);

                try
                {
                    // Task.WaitAll wraps the task's exceptions in an AggregateException. The
                    // filters therefore test InnerException and rethrow the unwrapped exception so
                    // callers see its real type.
                    Task.WaitAll(task);
                }
                catch (Exception e) when (e.InnerException is NotSupportedDeviceException)
                {
                    exitCode = -250;
                    throw e.InnerException;
                }
                catch (Exception e) when (e.InnerException is TimeoutException)
                {
                    exitCode = 1000;
                    throw e.InnerException;
                }
            }
            catch (OperationCanceledException)
            {
                // Only an OperationCanceledException thrown directly is caught here. It is logged
                // and the method returns null.
                this.logger.Error(Resource.OperationWasCancelled);
            }
            finally
            {
                if (inputModel.Token.IsCancellationRequested && exitCode == -1)
                {
                    exitCode = 4000;
                }

                // Replaces the input model's token with default(CancellationToken), which is never
                // cancelled.
                inputModel.Token = default(CancellationToken);

                try
                {
                    // Stopping the listener is wrapped so the connection is closed in the finally
                    // below even if stopping throws.
                    this.snapService.StopListening();
                }
                finally
                {
                    var cancelEndConnection = new CancellationTokenSource();
                    cancelEndConnection = new CancellationTokenSource();

                    // Closing runs on a background task with a bounded wait, so a hung close
                    // cannot block this method. The caller waits at most 3000 - 1000 = 2000 ms,
                    // and the token is cancelled after 3000 - 750 = 2250 ms. That token only stops
                    // the task if it has not started yet, so a running close may outlive this
                    // method.
                    var task = Task.Run(() =>
                    {
                        this.EndConnection(true);
                    }, cancelEndConnection.Token);

                    cancelEndConnection.CancelAfter(3000 - 750);
                    Task.WaitAll(new Task[] { task }, 3000 - 1000);
                }
            }

            return result;
        }

        /// <summary>
        /// Order: connect, read the serial number and product ID, ask for the code, check the
        /// device type, check firmware and dual-SIM, authenticate, then write. Every check runs
        /// before anything is written to the panel.
        /// </summary>
        public void WriteConfiguration(WriteMemoryInputModel inputModel, DateTime? dateTime = null)
        {
            this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;
            this.feedbackModel = inputModel.ConnectionFeedback;

            this.updateConnectionStep(ConnectionStep.Connecting);
            this.TryDoingAction(() =>
            {
                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));

                var productID = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdProdId));

                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;
                var deviceType = this.snapService.GetDeviceType();
                var correctDeviceType = inputModel.Device.Type;

                // A configuration made for another panel type is never written.
                if (deviceType != correctDeviceType)
                {
                    throw new WrongDeviceTypeException() { CorrectType = correctDeviceType, WrongType = deviceType };
                }

                var newDevice = this.deviceService.CreateNewDevice(deviceType);
                var support = newDevice.Properties.Support;

                // checking firmware version
                if (!string.IsNullOrEmpty(newDevice.Properties.MinimumRecommendedFirmwareVersion))
                {
                    var firmwareVersion = this.snapService.GetDeviceInfo(DeviceInfo.FirmwareVersion);

                    if (!inputModel.ConnectionFeedback.CheckFirmwareVersion(firmwareVersion, newDevice).Result)
                    {
                        throw new FirmwareIncompatibleException();
                    }
                }

                // POKUD SE NEJEDNA O DUALSIM A INPUT MODEL INDIKUJE DUAL SIM, JE TREBA POTVRDIT 3RD PARTY PRISLUSENSTVI
                if (!this.CheckDualSimAsync(inputModel, deviceType, productID).Result)
                {
                    throw new NotSupportedException(Resource.DeviceCompatibility_LX20_NODUALSIM, new OperationCanceledException());
                }

                // checking authentication
                var authorizationType = this.snapService.CheckCode(code);

                // ReadOnly_Extended is not accepted for writing, although SendAnyPacket accepts
                // it.
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

                // Which write path is used follows the support flags of the detected type, not of
                // the caller's device.
                if (support.SnapL)
                {
                    this.WriteConfigurationSnapL(inputModel, support, code, dateTime);
                }
                else
                {
                    this.WriteConfigurationSnapK(inputModel, newDevice, code, dateTime);
                }
            }, !isMiniProg, isMiniProg);
        }

        /// <summary>
        /// Opens and authenticates only when the port is closed, and never closes it. Later calls
        /// reuse the same session and skip authentication.
        /// </summary>
        public T SendAnyPacket<T>(ConnectionInputModel inputModel, T packet)
          where T : SnapPacketBase
        {
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;
            this.feedbackModel = inputModel.ConnectionFeedback;

            if (!this.serialPortAdapter.IsOpen)
            {
                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));

                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                // checking authentication
                var authorizationType = this.snapService.CheckCode(code);
                // ReadOnly_Extended is accepted here, unlike the read and write operations.
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer, AuthorizationType.ReadOnly_Extended });
            }

            return this.snapService.SendAndRecievePacket<T>(packet);
        }

        /// <summary>
        /// Order: connect, detect the type, authenticate, read the configuration, then read
        /// modules, devices, users and smart-home rules as the panel supports them.
        /// </summary>
        public IDevice ReadConfiguration(ReadMemoryInputModel inputModel)
        {
            IDevice device = null;

            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;

            this.TryDoingAction(() =>
            {
                this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
                this.updateDeviceSteps = inputModel.ConnectionFeedback.UpdateDeviceSteps;
                this.feedbackModel = inputModel.ConnectionFeedback;

                this.updateConnectionStep(ConnectionStep.Connecting);

                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var deviceType = this.snapService.GetDeviceType();

                var newDevice = this.deviceService.CreateNewDevice(deviceType);
                var support = newDevice.Properties.Support;
                // The UI step list is built from the detected type before authentication.
                this.updateDeviceSteps(newDevice);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));
                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                // checking authentication
                var authorizationType = this.snapService.CheckCode(code);
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

                var firmware = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.FirmwareVersion));
                var hardware = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdBoardVer));

                this.updateConnectionStep(ConnectionStep.ReadingConfiguration);
                var config = this.ReadConfig(code, deviceType);

                var newDeviceData = new CreateNewDeviceInputData()
                {
                    DeviceType = deviceType,
                    Config = config,
                    SerialNumber = serialNumber,
                    Firmware = firmware,
                    Hardware = hardware,
                    AuthorizationType = authorizationType
                };

                // Panels without extension modules get an empty module list.
                DeviceModules modules = support.ExtensionModules ? this.snapService.GetDeviceModules() : new DeviceModules();

                ICollection<DeviceSnapL> deviceSections = new List<DeviceSnapL>();
                // SnapL devices come back as sections for CreateNewDevice. The SnapK read fills
                // the lists on newDeviceData directly.
                if (support.AnyWirelessDevices)
                {
                    if (support.SnapL)
                    {
                        deviceSections = this.ReadDevicesSnapL(inputModel, support, modules, newDeviceData, code);
                    }
                    else
                    {
                        this.ReadDevicesSnapK(inputModel, support, newDeviceData, code);
                    }
                }

                this.snapProgress = 0;
                if (support.Users)
                {
                    this.updateConnectionStep(ConnectionStep.ReadingUsers);
                    // The per-user command path sets its own progress maximum from the user id
                    // count.
                    ICollection<User> users = support.UserNewSnapCommands ? this.GetUsersNewCommands(code) : this.GetUsers();
                    newDeviceData.Users = users;
                }

                this.snapProgress = 0;
                if (support.SmartHomeConfiguration)
                {
                    this.updateConnectionStep(ConnectionStep.ReadingSmartHomeConfiguration);
                    newDeviceData.SmartHomeConfiguration = this.ReadSmartHomeConfiguration(newDevice.Counts.SmartHomeSectors);
                }

                device = support.SnapL ? this.deviceService.CreateNewDevice(newDeviceData, deviceSections) : this.deviceService.CreateNewDevice(newDeviceData);

                if (support.ExtensionModules)
                {
                    device.Modules = modules;
                }
            }, !isMiniProg, isMiniProg);

            return device;
        }

        /// <summary>
        /// Takes firmware either from FirmwareData, checked against the minimum recommended
        /// version, or from FirmwarePack, picking the file that matches the panel's reference key.
        /// The firmware code is then verified before sending, swapping, resetting and waiting for
        /// acceptance.
        /// </summary>
        public void UpdateFirmware(FirmwareUpdateInputModel inputModel)
        {
            this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;

            if (!this.TryDoingAction(() =>
            {
                this.updateConnectionStep(ConnectionStep.Connecting);

                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var firmwareData = inputModel.FirmwareData;

                if (inputModel.FirmwarePack == null)
                {
                    var deviceType = this.snapService.GetDeviceType();

                    // For an unknown device type the version check is skipped.
                    if (deviceType != DeviceType.None)
                    {
                        var newDevice = this.deviceService.CreateNewDevice(deviceType);
                        var support = newDevice.Properties.Support;

                        if (!string.IsNullOrEmpty(newDevice.Properties.MinimumRecommendedFirmwareVersion))
                        {
                            // The version is read from the firmware file being sent, not from the
                            // panel.
                            var firmwareVersion = this.firmwareService.GetFirmwareVersion(firmwareData);

                            if (!inputModel.ConnectionFeedback.CheckFirmwareVersion(firmwareVersion, newDevice).Result)
                            {
                                throw new FirmwareIncompatibleException();
                            }
                        }
                    }
                }
                else
                {
                    var firmwareVersion = this.snapService.GetFirmwareReferenceKey();
                    firmwareData = inputModel.FirmwarePack.FirmwareFileDataByReferenceKey(firmwareVersion);

                    if (firmwareData == null)
                    {
                        // No file in the pack matches this panel's reference key.
                        throw new FirmwareUpdateException(false, true);
                    }
                }

                if (!this.snapService.CheckFirmwareCode(inputModel.FirmwareCode))
                {
                    // The panel rejected the firmware code.
                    throw new FirmwareUpdateException(true, false);
                }

                this.updateConnectionStep(ConnectionStep.SendingFirmware);
                if (!this.SendFirmware(firmwareData))
                {
                    throw new FirmwareUpdateException();
                }

                this.updateConnectionStep(ConnectionStep.SwappingFirmware);
                if (!this.SwapFirmware())
                {
                    throw new FirmwareUpdateException();
                }

                // The panel restarts here, and CheckResponseAfterReset keeps retrying until it
                // answers again.
                this.ResetDevice();
                this.CheckResponseAfterReset();
            }, !isMiniProg, isMiniProg))
            {
                // A cancelled update makes TryDoingAction return false, which becomes
                // FirmwareUpdateException so the caller never sees a silent cancel.
                throw new FirmwareUpdateException();
            }
        }

        /// <summary>
        /// Sends the restore command without asking for a code first. Unsupported devices are
        /// allowed.
        /// </summary>
        public void RestoreDefaults(WriteMemoryInputModel inputModel)
        {
            this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;

            this.TryDoingAction(() =>
            {
                this.updateConnectionStep(ConnectionStep.Connecting);

                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg,true);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));
                var deviceType = this.snapService.GetDeviceType();
                var correctDeviceType = inputModel.Device.Type;

                if (deviceType != correctDeviceType)
                {
                    throw new WrongDeviceTypeException() { CorrectType = correctDeviceType, WrongType = deviceType };
                }

                this.updateConnectionStep(ConnectionStep.WritingConfiguration);
                try
                {
                    this.snapService.SendConfig(inputModel.Device.Config, inputModel.Device.Properties, true);
                }
                catch (DefaultsRestoralLockException)
                {
                    // in case we did get a timeout, it means restoral command was accepted and awaited physical confirmation
                    var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                    // checking authentication (sending the same restoral packet in hope of some other way to confirm the restoral)
                    if (code != null)
                    {
                        var authorizationType = this.snapService.CheckCode(code);
                        this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });
                        // Retries the whole restore on a new connection once the code is accepted.
                        // A null code ends the restore without an error.
                        this.RestoreDefaults(inputModel);
                    }
                }
            }, !isMiniProg, isMiniProg);
        }

        /// <summary>
        /// Reads the basic info and then the history pages, reporting both through the input
        /// model's callbacks.
        /// </summary>
        public void ReadEventsHistory(ReadHistoryInputModel inputModel)
        {
            var deviceType = DeviceType.None;

            this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;

            this.TryDoingAction(() =>
            {
                this.updateConnectionStep(ConnectionStep.Connecting);
                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));
                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                // checking authentication
                var authorizationType = this.snapService.CheckCode(code);
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

                if (authorizationType != AuthorizationType.None)
                {
                    inputModel.OnDeviceBasicInfoReceived(this.snapService.GetDeviceBasicInfo());
                    this.updateConnectionStep(ConnectionStep.ReadingEventHistory);

                    deviceType = this.snapService.GetDeviceType();
                    this.snapService.ReadHistoryPages(code, deviceType, inputModel);
                }
            }, !isMiniProg, isMiniProg);
        }

        /// <summary>
        /// Returns the refreshed smart device list when smart devices were removed, and null
        /// otherwise.
        /// </summary>
        public object RemoveDevices(WriteMemoryInputModel inputModel, ICollection<int> deviceIds, SnapL_DeviceType deviceTypes)
        {
            object resultData = null;

            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;
            this.TryDoingAction(() =>
            {
                this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
                this.feedbackModel = inputModel.ConnectionFeedback;

                this.updateConnectionStep(ConnectionStep.Connecting);

                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));

                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                if (code == null)
                {
                    throw new WrongCodeException() { SerialNumber = serialNumber };
                }

                // checking authentication
                var authorizationType = this.snapService.CheckCode(code);
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

                this.updateConnectionStep(ConnectionStep.RemovingDevices);

                this.snapProgress = 0;
                this.snapProgressMax = 1;

                // A null id list removes all devices of the given types. Otherwise only the listed
                // ids are removed, and deviceTypes is not used for the removal.
                if (deviceIds == null)
                {
                    // remove all devices
                    try
                    {
                        this.snapService.RemoveDevices(deviceTypes);
                    }
                    catch (WirelessDeviceException e) when (e.ErrorCode == 'H')
                    {
                        this.ResetModeToNormal();
                        throw;
                    }
                }
                else
                {
                    // remove only selected devices
                    var removeDevicePacket = new SnapPacket_LD
                    {
                        DevicesToRemoveIds = deviceIds.ToArray(),
                    };
                    var returnedPacket = this.snapService.SendAndRecievePacket(removeDevicePacket);
                }

                if (deviceTypes == SnapL_DeviceType.SmartDevices)
                {
                    // Adds the remaining device count to the maximum of 1. For example, 3 devices
                    // give a maximum of 4, and the last step reaches 100%.
                    resultData = this.GetSmartDevices(true);
                    this.ResetModeToNormal();
                }

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }, !isMiniProg, isMiniProg);

            return resultData;
        }

        /// <summary>
        /// Expects an open, authenticated connection and a set feedbackModel. It clears every
        /// sector before writing, so rules and scenes left out of the configuration are removed.
        /// The maximum is the sector count + 1 for the clear step. For example, 4 sectors give 20%
        /// after clearing.
        /// </summary>
        public ICollection<string> WriteSmartHomeConfiguation(SmartHomeConfiguration configuration)
        {
            var inputModel = new SmartHomeConfigurationInputModel()
            {
                Configuration = configuration,
                HashFunction = this.crcService.GetCrc32
            };

            var result = new List<string>();
            var dataToWrite = this._jallanorService.Convert(inputModel);
            this.snapProgress = 0;
            this.snapProgressMax = dataToWrite.Count() + 1;
            this.snapService.ClearAllSectors();
            this.snapProgress++;
            this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            foreach (var data in dataToWrite)
            {
                var sectorSerialized = this.binarySerializeService.Serialize(data);
                // The length and CRC cover the serialized bytes, so they are patched after
                // serialization.
                UpdateMultiDataCrc(sectorSerialized);

                // A failed sector write does not throw. It is returned as a warning labelled as a
                // scene when its JALLANOR contains "SCENE-RUN-", and as a rule otherwise.
                if (!this.snapService.WriteSector(data.Header.SectorIndex, sectorSerialized))
                {
                    var isScene = data.Jallanor.Contains("SCENE-RUN-");
                    result.Add((isScene ? Resource.Scene : Resource.Rule) + $" \"{data.Options.Label}\"");
                }

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }

            return result;
        }

        /// <summary>
        /// Writes a single test scene and runs it. Only that scene's sector is cleared, and the
        /// other sectors are left in place.
        /// </summary>
        public void TestSmartHomeScene(ConnectionInputModel inputModel, string sceneName, IEnumerable<Jallanor.Domain.Actions.JallanorAction> actions)
        {
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;

            TryDoingAction(() =>
            {
                this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
                this.feedbackModel = inputModel.ConnectionFeedback;

                this.updateConnectionStep(ConnectionStep.Connecting);

                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, closePortBeforeOpen: !isMiniProg);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));
                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                if (code == null)
                {
                    throw new WrongCodeException() { SerialNumber = serialNumber };
                }

                // checking authentication
                var authorizationType = snapService.CheckCode(code);
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

                this.updateConnectionStep(ConnectionStep.WritingSmartHomeScene);

                this.snapProgress = 0;
                // Three progress steps: conversion, clearing the sector, and writing it.
                this.snapProgressMax = 3;

                // The scene name is prefixed with "TEST_" and cut to at most 31 bytes. RunScene
                // must be given this exact shortened name.
                var name = Functions.ShortenStringToByteSize($"TEST_{sceneName}", 31);

                var sceneInputModel = new SmartHomeConfigurationInputModel()
                {
                    Configuration = new SmartHomeConfiguration()
                    {
                        Scenes = new List<IJallanorScene>()
                        {
                            new JallanorScene()
                            {
                                Name = name,
                                Actions = actions
                            }
                        }
                    },
                    HashFunction = this.crcService.GetCrc32
                };

                var multiData = this._jallanorService.ConvertTestConfiguration(sceneInputModel);

                if (multiData == null)
                {
                    // A configuration that cannot be converted aborts before anything is written
                    // to the panel.
                    throw new FormatException();
                }

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);

                if (!this.snapService.ClearSector(multiData.Header.SectorIndex))
                {
                    throw new InvalidOperationException();
                }

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);

                var content = this.binarySerializeService.Serialize(multiData);
                UpdateMultiDataCrc(content);

                if (!this.snapService.WriteSector(multiData.Header.SectorIndex, content))
                {
                    throw new InvalidOperationException();
                }

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);

                this.updateConnectionStep(ConnectionStep.RunningSmartHomeScene);

                var result = snapService.RunScene(name);
                if (!result)
                {
                    throw new InvalidOperationException();
                }
            }, !isMiniProg, isMiniProg);
        }

        public SmartDevicesDetectModel WritePairUnpairSmart(WriteMemoryInputModel inputModel, SnapL_ControlPanelMode newMode)
        {
            ICollection<SmartDevice> returnedDevices = null;
            SnapPacket_Lr resultPacket = null;

            try
            {
                this.SwitchMode(inputModel, newMode, SnapL_DeviceType.SmartDevices);
                this.updateConnectionStep(ConnectionStep.DetectingDevice);

                var task = Task.Run(() =>
                {
                    // Polls once a second until the panel returns a packet whose data is neither
                    // empty nor "0".
                    while (resultPacket == null || string.IsNullOrEmpty(resultPacket.Data) || resultPacket.Data == "0")
                    {
                        Thread.Sleep(1000);
                        resultPacket = this.snapService.DetectSmartDevice(0);
                    }
                }, inputModel.Token);

                // Unwraps through the filters below: a cancelled task surfaces as an exception
                // with an inner OperationCanceledException, and a timeout is rethrown without its
                // wrapper.
                Task.WaitAll(task);

                this.updateConnectionStep(ConnectionStep.SynchronizingData);

                returnedDevices = this.GetSmartDevices(false);

                if (resultPacket.Result == true) // on MiniProg close, reset mode to default
                {
                    this.ResetModeToNormal();
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e.InnerException is OperationCanceledException)
            {
                this.logger.Error(Resource.OperationWasCancelled);
                this.ResetModeToNormal();
            }
            catch (Exception e) when (e.InnerException is TimeoutException)
            {
                throw e.InnerException;
            }
            finally
            {
                // On cancellation the reset can run both in the catch and here. ResetModeToNormal
                // catches its own errors, so running it twice does not replace the pending
                // exception.
                if (inputModel.Token.IsCancellationRequested)
                {
                    this.ResetModeToNormal();
                }

                // This method does not use TryDoingAction and always closes the connection itself,
                // with the default diagnostic-mode request.
                this.EndConnection();
            }

            uint id;
            // Parses the detection packet's data after the connection has been closed.
            var packetData = this.snapService.GetSectionsFromReadPacket(new SnapPacket_LR(resultPacket.Data), 10000, out id);

            return new SmartDevicesDetectModel()
            {
                PacketData = packetData,
                ReturnedDevices = returnedDevices
            };
        }

        /// <summary>
        /// Handles its own cleanup instead of using TryDoingAction. A cancellation resets the panel
        /// mode and returns null.
        /// </summary>
        public ICollection<SmartDevice> RefreshSmartDevices(WriteMemoryInputModel inputModel)
        {
            ICollection<SmartDevice> resultData = null;
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;

            try
            {
                this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
                this.feedbackModel = inputModel.ConnectionFeedback;

                this.updateConnectionStep(ConnectionStep.Connecting);

                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));

                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                if (code == null)
                {
                    throw new WrongCodeException() { SerialNumber = serialNumber };
                }

                // checking authentication
                var authorizationType = this.snapService.CheckCode(code);
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

                this.updateConnectionStep(ConnectionStep.ReadingDevices);

                this.snapProgress = 0;
                this.snapProgressMax = 1;
                resultData = this.GetSmartDevices(true);
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }
            catch (Exception e) when (e is OperationCanceledException || e.InnerException is OperationCanceledException)
            {
                this.logger.Error(Resource.OperationWasCancelled);
                this.ResetModeToNormal();
            }
            catch (Exception e) when (e.InnerException is TimeoutException)
            {
                throw e.InnerException;
            }
            finally
            {
                if (inputModel.Token.IsCancellationRequested)
                {
                    this.ResetModeToNormal();
                }

                this.EndConnection();
            }

            return resultData;
        }

        public ICollection<SectionValue> ReadSmartDeviceData(ReadMemoryInputModel inputModel, uint id, ICollection<int> advancedParams)
        {
            var result = new List<SectionValue>();
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;

            this.TryDoingAction(() =>
            {
                this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
                this.feedbackModel = inputModel.ConnectionFeedback;

                this.updateConnectionStep(ConnectionStep.Connecting);

                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));

                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                // checking authentication
                var authorizationType = this.snapService.CheckCode(code);
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

                this.updateConnectionStep(ConnectionStep.ReadingSmartDevice);

                this.snapProgress = 0;
                this.snapProgressMax = 1;

                uint outId;
                // Reads the advanced parameters when advancedParams is given, and otherwise the
                // full data in inputModel.Mode.
                var newData = advancedParams != null ? this.snapService.GetDeviceSmartAdvancedData(id, advancedParams, out outId) : this.snapService.GetDeviceData(id, out outId, inputModel.Mode);

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);

                result = newData.ToList();
            }, !isMiniProg, isMiniProg);

            return result;
        }

        public void WriteSmartDeviceData(WriteMemoryInputModel inputModel, ICollection<SectionValue> deviceSections)
        {
            var isMiniProg = this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg;

            this.TryDoingAction(() =>
            {
                this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
                this.feedbackModel = inputModel.ConnectionFeedback;

                this.updateConnectionStep(ConnectionStep.Connecting);

                this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback, !isMiniProg);

                var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));

                var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

                if (code == null)
                {
                    throw new WrongCodeException() { SerialNumber = serialNumber };
                }

                // checking authentication
                var authorizationType = this.snapService.CheckCode(code);
                this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

                this.updateConnectionStep(ConnectionStep.WritingSmartDevice);

                this.snapProgress = 0;
                this.snapProgressMax = 1;

                var writePacket = this.snapService.GetWritePacketForSmartDevice(deviceSections);

                this.snapService.WriteDeviceSnapL(writePacket);

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }, !isMiniProg, isMiniProg);
        }

        /// <summary>
        /// The diagnostic-mode request is skipped when the connection closes. Returns false when
        /// cancelled.
        /// </summary>
        public bool WriteSwitchMode(WriteMemoryInputModel inputModel, SnapL_ControlPanelMode newMode, SnapL_DeviceType deviceType)
        {
            return this.TryDoingAction(() =>
            {
                this.SwitchMode(inputModel, newMode, deviceType);
            }, false);
        }

        /// <summary>
        /// Reports progress as an integer percentage that is truncated and clamped to 0..100. For
        /// example, 3 of 8 gives 37, and 9 of 8 gives 100. A dataSize of zero reports 0 instead of
        /// dividing by zero. feedbackModel must already be set by the calling operation.
        /// </summary>
        private void ChangePercentProgress(double data, double dataSize)
        {
            if (dataSize == 0)
            {
                this.feedbackModel.ChangeProgressValue(0);

                return;
            }

            var result = (int)Math.Min(data * 100 / dataSize, 100);

            if (result < 0)
            {
                result = 0;
            }

            if (result > 100)
            {
                result = 100;
            }

            this.feedbackModel.ChangeProgressValue(result);
        }

        private async Task<string> GetCode(uint serialNumber, Func<uint, Task<string>> codeFunc)
        {
            return await codeFunc(serialNumber);
        }

        /// <summary>
        /// Removes every user first and then adds the given ones one by one. Users left out of the
        /// list are deleted from the panel, and a failure midway leaves only the users added so
        /// far. Each user must be a User instance, or the cast throws InvalidCastException.
        /// </summary>
        private void WriteUsersNewCommands(string code, IEnumerable<IUser> users)
        {
            this.snapService.RemoveAllUsers(code);

            foreach (var user in users)
            {
                this.snapService.AddUser(code, (User)user);
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }
        }

        /// <summary>
        /// Writes the whole user table in one block with exactly device.Counts.Users slots. Users
        /// are matched to slots by Id, so users with an Id outside 0 to Users-1 are dropped, and
        /// for duplicate ids the first one wins.
        /// </summary>
        private void WriteUsersOldCommands(IEnumerable<IUser> users, IDevice device)
        {
            var byteUsers = users.Select(u => UserFactory.GetBasicUser(u)).ToArray();
            // Placeholder for empty slots, with Id 0xFF and an empty code. The same instance is
            // serialized for every empty slot.
            var emptySlotUser = new BasicUser(isWirelessOnly: false) { Id = UserFactory.UnassignedUserId, Code = string.Empty };
            byte[] usersData;

            using (var writerStream = new MemoryStream())
            {
                using (var stringWriter = new BinaryWriterString(writerStream, false))
                {
                    // for each position get user returnd user, or default description if not present
                    for (var userId = 0; userId < device.Counts.Users; userId++)
                    {
                        var user = byteUsers.FirstOrDefault(x => x.Id == userId) ?? emptySlotUser;

                        user.SupportsName = device.Properties.Support.UserName;
                        user.Serialize(stringWriter);
                    }
                }

                usersData = writerStream.ToArray();
            }

            this.snapService.AddUsers(usersData);
        }

        private ICollection<User> GetUsersNewCommands(string code)
        {
            this.snapProgressMax = this.snapService.GetUserIds().Count();

            var resultUsers = new List<User>();

            foreach (var userId in this.snapService.GetUserIds())
            {
                var user = this.snapService.GetUser(code, userId);

                resultUsers.Add(user);
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }

            return resultUsers;
        }

        private ICollection<User> GetUsers()
        {
            var usersData = this.snapService.GetUsersData().ToArray();

            ICollection<User> users = new List<User>();
            using (var readerStream = new MemoryStream(usersData))
            using (var binaryReader = new BinaryReader(readerStream))
            {
                // Reads fixed user records until the reader throws at the end of the data. The
                // empty catch is how the loop exits, so a malformed record also ends the read, and
                // the users parsed before it are returned.
                try
                {
                    while (true)
                    {
                        var user = new BasicUser(isWirelessOnly: false);
                        user.Deserialize(binaryReader);

                        // Only active records are kept, so empty slots in the panel's user table
                        // are left out.
                        if (user.IsActive)
                        {
                            users.Add(user);
                        }
                    }
                }
                catch
                {
                }
            }

            // Marks the users phase as complete without reporting progress, since the record count
            // is not known in advance.
            this.snapProgress = 100;
            return users;
        }

        /// <summary>
        /// Runs one connection operation and returns true only if the action finished. A
        /// cancellation is logged and returns false, and any other exception propagates. In the
        /// Miniprog branch the connection is closed, with the diagnostic-mode request, only after
        /// success or cancellation. In the other branch the finally always closes it, using
        /// isSetDiagnosticModeRequest.
        /// </summary>
        private bool TryDoingAction(Action action, bool isSetDiagnosticModeRequest = true, bool asMiniProg = false)
        {
            bool result = false;
            if (asMiniProg)
            {
                try
                {
                    action();
                    result = true;
                    this.EndConnection(true);
                }
                catch (OperationCanceledException)
                {
                    this.logger.Error(Resource.OperationWasCancelled);
                    this.EndConnection(true);
                }
            }
            else
            {
                try
                {
                    action();
                    result = true;
                }
                catch (OperationCanceledException)
                {
                    this.logger.Error(Resource.OperationWasCancelled);
                }
                finally
                {
                    this.EndConnection(isSetDiagnosticModeRequest);
                }
            }

            return result;
        }

        private bool SwapFirmware()
        {
            return this.snapService.SwapFirmware();
        }

        /// <summary>
        /// Polls until the panel reports whether it accepted the new firmware. Any exception other
        /// than FirmwareUpdateException, such as a timeout while the panel reboots, is swallowed
        /// and the call is retried. A null result also retries, because the cast throws
        /// InvalidOperationException, which the filter catches. There is no retry limit and no
        /// delay, so this blocks until the panel answers true or false.
        /// </summary>
        private void CheckResponseAfterReset()
        {
            bool? result = null;
            while (result == null)
            {
                try
                {
                    result = this.snapService.CheckFirmwareWasAccepted();

                    if (!(bool)result)
                    {
                        // A false answer throws FirmwareUpdateException. The exception filter lets
                        // that type through, so it ends the loop and leaves the method.
                        throw new FirmwareUpdateException();
                    }
                }
                catch (Exception e) when (!(e is FirmwareUpdateException))
                {
                    continue;
                }
            }
        }

        private void ResetDevice()
        {
            this.snapService.ResetDevice();
        }

        private bool SendFirmware(byte[] firmwareData)
        {
            return this.snapService.SendFirmware(firmwareData);
        }

        private void WriteConfig(Config deviceConfig, DeviceProperties deviceProperties)
        {
            this.snapService.SendConfig(deviceConfig, deviceProperties, isRestoreDefaults: false);
        }

        /// <summary>
        /// Opens the port and checks that a device answers. With Miniprog, the programming-mode
        /// request must follow the open before any other command. A null device means no answer and
        /// gives ConnectionException. An unsupported device is rejected unless allowUnsupported is
        /// set.
        /// </summary>
        private void StartConnection(CancellationToken token, ConnectionFeedbackModel feedback, bool closePortBeforeOpen = true, bool allowUnsupported = false)
        {
            try
            {
                this.snapService.OpenConnection(this.serialPortAdapter, token, feedback, closePortBeforeOpen);

                if (this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg)
                {
                    this.snapService.SetProgrammingModeRequest();
                }

                var device = this.snapService.GetDevice();

                if (device == null)
                {
                    throw new ConnectionException();
                }

                if (!device.Supported && !allowUnsupported)
                {
                    throw new NotSupportedDeviceException(device.Type);
                }
            }
            catch (Exception e) when (e is SerialPortException || e is NotSupportedDeviceException || e is UnauthorizedAccessException || e is OperationCanceledException || e is TimeoutException || e is WrongCodeException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Every other failure is logged and replaced by ConnectionException, so the
                // original exception is kept only in the log.
                this.logger.Error($"Cannot start connection {e}");
                throw new ConnectionException();
            }
        }

        private Config ReadConfig(string code, DeviceType deviceType)
        {
            return this.snapService.GetConfig(code, deviceType);
        }

        /// <summary>
        /// With Miniprog, the service's cancellation token is reset before the diagnostic-mode
        /// request, so the request can still be sent after a cancel. Failures of that request are
        /// ignored so that CloseConnection always runs.
        /// </summary>
        public void EndConnection(bool isSetDiagnosticModeRequest = true)
        {
            if (isSetDiagnosticModeRequest && this.appConfiguration.GetConnectionType() == ConnectionType.MiniProg)
            {
                // set diagnostics mode request

                try
                {
                    this.snapService.ResetCancellationToken();
                    this.logger.Info(Resource.ChangeDeviceInDiagnosticMode);

                    this.snapService.SetDiagnosticModeRequest();
                }
                catch (Exception)
                {
                }
            }

            this.logger.Info(Resource.CloseConnectionWithDevice);
            this.snapService.CloseConnection();
        }

        /// <summary>
        /// None and DeviceTemporarilyBlocked are always rejected, whatever the allowed list
        /// holds. A locked panel gives DeviceTemporarilyBlockedException instead of
        /// WrongCodeException.
        /// </summary>
        private void CheckAutorizationType(AuthorizationType authorizationType, uint serialNumber, ICollection<AuthorizationType> correctAuthorizaitonTypes)
        {
            switch (authorizationType)
            {
                case AuthorizationType.None:
                    throw new WrongCodeException() { SerialNumber = serialNumber };
                case AuthorizationType.DeviceTemporarilyBlocked:
                    throw new DeviceTemporarilyBlockedException() { SerialNumber = serialNumber };
            }

            // Any type not in the caller's list is treated as a wrong code.
            if (!correctAuthorizaitonTypes.Contains(authorizationType))
            {
                throw new WrongCodeException() { SerialNumber = serialNumber };
            }
        }

        /// <summary>
        /// Applies only to LightSPro. Returns true when the configuration is not dual-SIM or bit
        /// 0x0800 of the product ID is set. Otherwise it asks the user. For example, product ID
        /// 0x0A01 has the bit set and passes without asking, while 0x0201 leads to the prompt.
        /// </summary>
        private async Task<bool> CheckDualSimAsync(WriteMemoryInputModel inputModel, DeviceType device, uint productID)
        {
            if (device == DeviceType.LightSPro)
            {
                var dualSimOption = this.memoryMapService.GetParam<TransmitterGlobalOptions>(inputModel.Device.Config).IsDualSim;
                var is3rdPartyAccessoryConnected = (productID & 0x0800) != 0;

                return !dualSimOption || is3rdPartyAccessoryConnected || await inputModel.ConnectionFeedback.AskDualSimWriteForSingleSim();
            }

            return true;
        }

        /// <summary>
        /// Every wireless kind is read only when the panel supports wireless detectors. Sirens,
        /// smart tags and remote controllers are skipped otherwise.
        /// </summary>
        private void ReadDevicesSnapK(ReadMemoryInputModel inputModel, DeviceSupportedProperties support, CreateNewDeviceInputData inputData, string code)
        {
            this.updateConnectionStep(ConnectionStep.ReadingDevices);

            if (support.WirelessDevice)
            {
                this.snapProgress = 0;
                // The progress maximum is the sum of the id counts of each supported kind. Each
                // Get method then reads its ids again.
                this.snapProgressMax = (support.WirelessDevice ? this.snapService.GetDetectorIds().Count() : 0) +
                (support.WirelessSiren ? this.snapService.GetSirenIds().Count() : 0) +
                (support.PelvivioKey ? this.snapService.GetSmartTagIds().Count() : 0) +
                (support.RemoteController ? this.snapService.GetRemoteDeviceIds().Count() : 0);

                if (support.WirelessDevice)
                {
                    inputData.Detectors = this.GetDetectors();
                }

                if (support.WirelessSiren)
                {
                    inputData.Sirens = this.GetSirens();
                }

                if (support.PelvivioKey)
                {
                    inputData.SmartTags = this.GetSmartTags();
                }

                if (support.RemoteController)
                {
                    inputData.RemoteControllers = this.GetRemoteControllers();
                }
            }
        }

        /// <summary>
        /// Sets the date and time first. It then re-reads the panel's configuration when any of
        /// config, devices or user-related items is not being written, so the parts not written
        /// keep the panel's values. ConfigurationReReadSkip bypasses that re-read.
        /// </summary>
        private void WriteConfigurationSnapK(WriteMemoryInputModel inputModel, IDevice device, string code, DateTime? dateTime = null)
        {
            if (inputModel.WriteDateTime && dateTime != null)
            {
                this.updateConnectionStep(ConnectionStep.WritingDateTime);
                this.snapService.SetTime(dateTime.Value);
            }

            var config = inputModel.Device.Config;
            if (!inputModel.ConfigurationReReadSkip)
            {
                if (!inputModel.WriteConfig || !inputModel.WriteDevices || !inputModel.WriteUserRelated)
                {
                    this.updateConnectionStep(ConnectionStep.ReadingConfiguration);
                    config = this.ReadConfig(code, inputModel.Device.Type);
                }
            }

            var cpxDevice = inputModel.Device as ICpxDevice;

            if (inputModel.WriteConfig)
            {
                this.snapService.UpdateConfigPart(config, ParamGroup.Settings, inputModel.Device.Config);
            }

            inputModel.ConnectionFeedback.IsWritingConfiguration(true);

            // CPX DEVICES
            if (cpxDevice != null && inputModel.WriteDevices)
            {
                // Only detectors and keypads among the wireless inputs are written as detectors.
                var detectors = cpxDevice.WirelessInputs.Where(e => this.wirelessDeviceService.IsDetector(e.WirelessDevice) || this.wirelessDeviceService.IsKeypad(e.WirelessDevice)).Select(e => e.WirelessDevice);
                var sirens = cpxDevice.WirelessOutputs.Select(e => e.WirelessDevice);
                this.updateConnectionStep(ConnectionStep.WritingDevices);

                this.snapProgress = 0;
                this.snapProgressMax = detectors.Count() + sirens.Count();

                // Each Write method removes all items of its kind first, so the given list
                // replaces the panel's list.
                if (device.Properties.Support.WirelessDevice)
                {
                    this.WriteDetectors(detectors);
                }

                if (device.Properties.Support.WirelessSiren)
                {
                    this.WriteSirens(sirens);
                }

                this.snapService.UpdateConfigPart(config, ParamGroup.DevicesWithZone, inputModel.Device.Config);
            }

            if (cpxDevice != null && inputModel.WriteUserRelated)
            {
                var controllers = cpxDevice.RemoteControllers.Select(e => e.WirelessDevice);
                var smartTags = cpxDevice.SmartTags.Select(e => e.WirelessDevice);
                var users = cpxDevice.Users.Where(e => e.IsActive);

                this.snapProgress = 0;
                this.snapProgressMax = controllers.Count() + smartTags.Count() + users.Count();

                this.updateConnectionStep(ConnectionStep.WritingUserRelated);

                if (device.Properties.Support.UserNewSnapCommands)
                {
                    this.WriteUsersNewCommands(code, users);
                }
                else
                {
                    this.WriteUsersOldCommands(users, device);
                }

                if (device.Properties.Support.RemoteController)
                {
                    this.WriteRemoteControllers(controllers);
                }

                if (device.Properties.Support.PelvivioKey)
                {
                    this.WriteSmartTags(smartTags);
                }

                this.snapService.UpdateConfigPart(config, ParamGroup.Users, inputModel.Device.Config);
            }

            // The full configuration is sent last, and only when at least one part was selected.
            if (inputModel.WriteConfig || inputModel.WriteDevices || inputModel.WriteUserRelated)
            {
                this.updateConnectionStep(ConnectionStep.WritingConfiguration);
                this.WriteConfig(inputModel.Device.Config, inputModel.Device.Properties);
            }

            inputModel.ConnectionFeedback.IsWritingConfiguration(false);
        }

        /// <summary>
        /// Each device is numbered with the panel's own id.
        /// </summary>
        private ICollection<WirelessDevice> GetDetectors()
        {
            var result = new List<WirelessDevice>();

            foreach (var detectorId in this.snapService.GetDetectorIds())
            {
                var det = this.snapService.GetDetector(detectorId);
                var device = this.wirelessDeviceService.GetDeviceInstance(det.SerialNumber, det.KeeloqCounter.Sync, det.KeeloqCounter.Resync);
                device.Number = detectorId;

                result.Add(device);
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }

            return result;
        }

        private ICollection<WirelessDevice> GetSmartTags()
        {
            var result = new List<WirelessDevice>();

            foreach (var smartTagId in this.snapService.GetSmartTagIds())
            {
                var smartTag = this.snapService.GetSmartTag(smartTagId);
                var device = this.wirelessDeviceService.GetDeviceInstance(smartTag.SerialNumber, smartTag.KeeloqCounter.Sync, smartTag.KeeloqCounter.Resync);

                if (device != null)
                {
                    device.Number = smartTagId;

                    result.Add(device);
                }

                // Progress advances even for ids whose device instance is null, so the maximum is
                // still reached.
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }

            return result;
        }

        private ICollection<WirelessDevice> GetSirens()
        {
            var result = new List<WirelessDevice>();

            foreach (var sirenId in this.snapService.GetSirenIds())
            {
                var siren = this.snapService.GetSiren(sirenId);
                var device = this.wirelessDeviceService.GetDeviceInstance(siren.SerialNumber, siren.KeeloqCounter.Sync, siren.KeeloqCounter.Resync);

                if (device != null)
                {
                    device.Number = sirenId;
                    device.KeeloqCounter.Resync = siren.KeeloqCounter.Resync;
                    result.Add(device);
                }

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }

            return result;
        }

        private ICollection<WirelessDevice> GetRemoteControllers()
        {
            var result = new List<WirelessDevice>();

            foreach (var remoteId in this.snapService.GetRemoteDeviceIds())
            {
                var remote = this.snapService.GetRemoteDevice(remoteId);
                var device = this.wirelessDeviceService.GetDeviceInstance(remote.SerialNumber, remote.KeeloqCounter.Sync, remote.KeeloqCounter.Resync);

                if (device != null)
                {
                    device.Number = remoteId;
                    device.KeeloqCounter.Resync = remote.KeeloqCounter.Resync;
                    result.Add(device);
                }

                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }

            return result;
        }

        private void WriteDetectors(IEnumerable<WirelessDevice> wirelessDevices)
        {
            this.snapService.RemoveAllDetectors();

            foreach (var detector in wirelessDevices)
            {
                this.snapService.AddDetector(detector);
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }
        }

        private void WriteSmartTags(IEnumerable<WirelessDevice> wirelessDevices)
        {
            this.snapService.RemoveAllSmartTags();

            foreach (var smartTag in wirelessDevices)
            {
                this.snapService.AddSmartTag(smartTag);
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }
        }

        private void WriteSirens(IEnumerable<WirelessDevice> wirelessDevices)
        {
            this.snapService.RemoveAllSirens();

            foreach (var siren in wirelessDevices)
            {
                this.snapService.AddSiren(siren);
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }
        }

        private void WriteRemoteControllers(IEnumerable<WirelessDevice> wirelessDevices)
        {
            this.snapService.RemoveAllRemoteDevices();

            foreach (var remote in wirelessDevices)
            {
                this.snapService.AddRemoteDevice(remote);
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }
        }

        /// <summary>
        /// Reads the panel's extension modules first and stores them on the input model's device.
        /// </summary>
        private void WriteConfigurationSnapL(WriteMemoryInputModel inputModel, DeviceSupportedProperties support, string code, DateTime? dateTime = null)
        {
            inputModel.Device.Modules = this.snapService.GetDeviceModules();

            var config = inputModel.Device.Config;

            if (inputModel.WriteDateTime && dateTime != null)
            {
                this.updateConnectionStep(ConnectionStep.WritingDateTime);
                this.snapService.SetTime(dateTime.Value);
            }

            // Same re-read rule as the SnapK path: a partial write starts from the panel's current
            // configuration unless ConfigurationReReadSkip is set.
            if (!inputModel.ConfigurationReReadSkip)
            {
                if (!inputModel.WriteConfig || !inputModel.WriteDevices || !inputModel.WriteUserRelated)
                {
                    this.updateConnectionStep(ConnectionStep.ReadingConfiguration);
                    config = this.ReadConfig(code, inputModel.Device.Type);
                }
            }

            if (inputModel.WriteConfig)
            {
                this.snapService.UpdateConfigPart(config, ParamGroup.Settings, inputModel.Device.Config);
            }

            inputModel.ConnectionFeedback.IsWritingConfiguration(true);

            // When both devices and user-related items are written, one EventBus removal clears
            // the panel first. Otherwise each section removes only its own kind, Wireless or
            // SmartTag, so the other kind already on the panel is kept.
            var removedEventBusDevices = false;
            // CPX DEVICES
            if (inputModel.WriteDevices && inputModel.WriteUserRelated)
            {
                this.snapService.RemoveDevices(SnapL_DeviceType.EventBus);
                removedEventBusDevices = true;
            }

            // Device numbers run from 1 without gaps across every group, in this order: wireless
            // inputs, wireless outputs, wired inputs, wired outputs, smart tags, then remote
            // controllers. For example, with 3 wireless inputs and 2 wireless outputs, the outputs
            // get 4 and 5 and the first wired input gets 6. Changing the loop order renumbers the
            // devices on the panel.
            var deviceCounter = 1;
            var cpxDevice = inputModel.Device as ICpxDevice;
            if (cpxDevice != null && inputModel.WriteDevices)
            {
                this.snapProgress = 0;
                this.snapProgressMax = cpxDevice.WirelessInputs.Count + cpxDevice.WirelessOutputs.Count + inputModel.Device.WiredInputs.Count + inputModel.Device.WiredOutputs.Count;

                this.updateConnectionStep(ConnectionStep.WritingDevices);
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);

                if (!removedEventBusDevices)
                {
                    this.snapService.RemoveDevices(SnapL_DeviceType.Wireless);
                }

                foreach (var device in cpxDevice.WirelessInputs)
                {
                    var packet = this.snapService.GetWritePacketFromSections(device.SnapLSections, deviceCounter++);
                    this.snapService.WriteDeviceSnapL(packet);
                    this.snapProgress++;
                    this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
                }

                foreach (var device in cpxDevice.WirelessOutputs)
                {
                    var packet = this.snapService.GetWritePacketFromSections(device.SnapLSections, deviceCounter++);
                    this.snapService.WriteDeviceSnapL(packet);
                    this.snapProgress++;
                    this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
                }

                foreach (var device in inputModel.Device.WiredInputs)
                {
                    var cpx = (ICpxInput)device;

                    var packet = this.snapService.GetWritePacketFromSections(cpx.SnapLSections, deviceCounter++);
                    this.snapProgress++;
                    this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
                }

                foreach (var device in inputModel.Device.WiredOutputs)
                {
                    var cpx = (ICpxOutput)device;

                    var packet = this.snapService.GetWritePacketFromSections(cpx.SnapLSections, deviceCounter++);
                    this.snapProgress++;
                    this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
                }

                this.snapService.UpdateConfigPart(config, ParamGroup.DevicesWithZone, inputModel.Device.Config);
            }

            if (cpxDevice != null && inputModel.WriteUserRelated)
            {
                var users = cpxDevice.Users.Where(e => e.IsActive);
                this.snapProgress = 0;
                this.snapProgressMax = cpxDevice.SmartTags.Count + cpxDevice.RemoteControllers.Count + users.Count();

                this.updateConnectionStep(ConnectionStep.WritingUserRelated);
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);

                if (!removedEventBusDevices)
                {
                    this.snapService.RemoveDevices(SnapL_DeviceType.SmartTag);
                }

                foreach (var smartTag in cpxDevice.SmartTags)
                {
                    var packet = this.snapService.GetWritePacketFromSections(smartTag.SnapLSections, deviceCounter++);
                    this.snapService.WriteDeviceSnapL(packet);
                    this.snapProgress++;
                    this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
                }

                foreach (var device in cpxDevice.RemoteControllers)
                {
                    var packet = this.snapService.GetWritePacketFromSections(device.SnapLSections, deviceCounter++);
                    this.snapService.WriteDeviceSnapL(packet);
                    this.snapProgress++;
                    this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
                }

                // SnapL panels always use the per-user commands, which remove all users first.
                this.WriteUsersNewCommands(code, users);

                this.snapService.UpdateConfigPart(config, ParamGroup.Users, inputModel.Device.Config);
            }

            // Smart-home rules are written before the final configuration write. Failed sectors
            // come back as warnings and are passed on only when AddWarnings is set.
            if (cpxDevice != null && inputModel.WriteSmartHomeConfiguration)
            {
                this.updateConnectionStep(ConnectionStep.WritingSmartHomeConfiguration);

                var warnings = this.WriteSmartHomeConfiguation(cpxDevice.SmartHomeConfiguration);

                if (inputModel.ConnectionFeedback.AddWarnings != null)
                {
                    inputModel.ConnectionFeedback.AddWarnings(warnings);
                }
            }

            if (inputModel.WriteConfig || inputModel.WriteDevices || inputModel.WriteUserRelated)
            {
                this.updateConnectionStep(ConnectionStep.WritingConfiguration);
                this.WriteConfig(config, inputModel.Device.Properties);
            }

            inputModel.ConnectionFeedback.IsWritingConfiguration(false);
        }

        /// <summary>
        /// Reads EventBus device ids, and adds smart device ids only when smart devices are
        /// supported and the OT5 module is present.
        /// </summary>
        private ICollection<DeviceSnapL> ReadDevicesSnapL(ReadMemoryInputModel inputModel, DeviceSupportedProperties support, DeviceModules modules, CreateNewDeviceInputData inputData, string code)
        {
            this.snapProgress = 0;
            var ids = this.snapService.GetDevicesIds(SnapL_DeviceType.EventBus, this.snapService.SendAndRecievePacket);
            this.snapProgressMax = ids.Count;

            if (support.SmartDevices && modules.Contains(DeviceModule.SMART_HOME))
            {
                var smartDeviceIds = this.snapService.GetDevicesIds(SnapL_DeviceType.SmartDevices, this.snapService.SendAndRecievePacket);
                ids = ids.Concat(smartDeviceIds).ToList();
                this.snapProgressMax = this.snapProgressMax + smartDeviceIds.Count;
            }

            this.updateConnectionStep(ConnectionStep.ReadingDevices);
            this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            var result = new List<DeviceSnapL>();
            foreach (var deviceId in ids)
            {
                uint outId;
                var data = this.snapService.GetDeviceData(deviceId, out outId);
                // Stores the id returned by the panel, not the id that was requested.
                result.Add(new DeviceSnapL(outId, data));
                this.snapProgress++;
                this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
            }

            return result;
        }

        /// <summary>
        /// With updateProgressMax, the id count is added to the current maximum and progress
        /// advances per device. Without it, no progress is reported.
        /// </summary>
        private ICollection<SmartDevice> GetSmartDevices(bool updateProgressMax = false)
        {
            var ids = this.snapService.GetDevicesIds(SnapL_DeviceType.SmartDevices, this.snapService.SendAndRecievePacket);
            var result = new List<SmartDevice>();

            if (updateProgressMax)
            {
                this.snapProgressMax = this.snapProgressMax + ids.Count;
            }

            foreach (var deviceId in ids)
            {
                uint outId;
                var data = this.snapService.GetDeviceData(deviceId, out outId);
                var device = this._smartDeviceService.CreateSmartDeviceFromSections(data);

                result.Add(device);

                if (updateProgressMax)
                {
                    this.snapProgress++;
                    this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
                }
            }

            return result;
        }

        /// <summary>
        /// Opens and authenticates the connection, then switches the panel mode. It always closes
        /// the port before opening and never closes the connection itself, so callers must end the
        /// connection.
        /// </summary>
        private void SwitchMode(WriteMemoryInputModel inputModel, SnapL_ControlPanelMode newMode, SnapL_DeviceType deviceType)
        {
            this.updateConnectionStep = inputModel.ConnectionFeedback.UpdateStepNumber;
            this.feedbackModel = inputModel.ConnectionFeedback;

            this.updateConnectionStep(ConnectionStep.Connecting);

            this.StartConnection(inputModel.Token, inputModel.ConnectionFeedback);

            var serialNumber = Converters.HexToUInt(this.snapService.GetDeviceInfo(DeviceInfo.ScmdIdSerial));

            var code = this.GetCode(serialNumber, inputModel.ConnectionFeedback.GetSnapCode).Result;

            if (code == null)
            {
                throw new WrongCodeException() { SerialNumber = serialNumber };
            }

            // checking authentication
            var authorizationType = this.snapService.CheckCode(code);
            this.CheckAutorizationType(authorizationType, serialNumber, new List<AuthorizationType>() { AuthorizationType.Admin, AuthorizationType.Installer });

            this.updateConnectionStep(ConnectionStep.SwitchingPanelMode);

            this.snapProgress = 0;
            this.snapProgressMax = 1;

            this.snapService.SwitchMode(newMode, deviceType);

            this.snapProgress++;
            this.ChangePercentProgress(this.snapProgress, this.snapProgressMax);
        }

        // from miniprog close or task cancel
        private void ResetModeToNormal()
        {
            // Reset normal mode request

            try
            {
                var packet = new SnapPacket_Ln();

                this.snapService.ResetCancellationToken();

                this.snapService.SendAndRecievePacket(packet);
            }
            catch (Exception e)
            {
                this.logger.Error(e);
            }
        }

        /// <summary>
        /// Patches the serialized sector in place and must run after Serialize and before
        /// WriteSector. The CRC32 is computed starting at SizeWithoutPartsDesc. The data length is
        /// the byte count after that offset. For example, content of 300 bytes with
        /// SizeWithoutPartsDesc of 20 stores a length of 280. The length is cast to ushort, so
        /// anything above 65535 wraps.
        /// </summary>
        private void UpdateMultiDataCrc(byte[] content)
        {
            var crc = this.crcService.GetCrc32(content, MultiDataHeader.SizeWithoutPartsDesc, -1);
            var dataLength = content.Length - MultiDataHeader.SizeWithoutPartsDesc;
            Functions.Replace(content, MultiData.DataLengthIndex, Converters.ToBytes((ushort)dataLength));
            Functions.Replace(content, MultiData.CrcIndex, Converters.ToBytes(crc));
        }

        public SmartHomeConfiguration ReadSmartHomeConfiguration(int smartHomeSectorsCount)
        {
            this.snapProgressMax = smartHomeSectorsCount;
            var configuration = new SmartHomeConfiguration();
            var info = this.snapService.GetSectorsInfo();
            // The sector id is a byte and runs from 1 up to and including smartHomeSectorsCount.
            // The count must therefore be at most 255, or the id wraps after 255 and the loop
            // never ends.
            for (var id = (byte)1; id <= smartHomeSectorsCount; id++)
            {
                // Progress is reported before each sector is read. For example, sector 1 of 4
                // shows 25%, and the final 100% is set after the loop.
                this.ChangePercentProgress(id, smartHomeSectorsCount);

                if (info.IsScriptValid(id))
                {
                    var sector = this.snapService.ReadSector(id);

                    if (sector != null)
                    {
                        // Binary deserialization sits outside the try, so a sector that fails
                        // there aborts the whole read. Only JSON errors are caught per sector.
                        var sectorDeserialized = this.binarySerializeService.Deserialize<MultiData>(sector);

                        try
                        {
                            var smartHomeData = JsonConvert.DeserializeObject<SmartHomeConfiguration>(
                                sectorDeserialized.ApplicationData,
                                new JsonSerializerSettings
                                {
                                    TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                                    Converters = new List<JsonConverter>() { new Newtonsoft.Json.Converters.StringEnumConverter() }
                                });

                            // Configurations saved with the debug version are skipped entirely.
                            if (smartHomeData.Version == SmartHomeConfiguration.DebugVersion)
                            {
                                continue;
                            }

                            // Only rules are collected from each sector. Scenes in the stored JSON
                            // are not added to the result.
                            foreach (var rule in smartHomeData.Rules)
                            {
                                configuration.Rules.Add(rule);
                            }
                        }
                        catch (Exception e)
                        {
                            // A sector whose JSON cannot be read is logged and skipped, so the
                            // other sectors are still returned.
                            this.logger.Error($"Cannot deserialize rule {id}: {e}");
                        }
                    }
                }
            }

            this.feedbackModel.ChangeProgressValue(100);
            return configuration;
        }
    }
}
