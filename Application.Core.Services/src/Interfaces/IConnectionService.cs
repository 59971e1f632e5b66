/*
 * Declares the device operations the application performs regardless of how it reaches the device.
 * Most take a connection, read or write input model and return domain objects such as IDevice,
 * smart devices or sections. Whether a call goes over serial SNAP or the remote server depends on
 * the implementation in use.
 */
using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// One way of talking to a device (serial SNAP or the remote server). The one in use is chosen
    /// by the application configuration.
    /// </summary>
    public interface IConnectionService
    {
        IDevice GetConnectedDevice();
        /// <summary>
        /// device defaults to null, so the steps can be asked for with only a task type.
        /// </summary>
        ConnectionSteps GetConnectionSteps(ConnectionTaskType taskType, IDevice device = null);
        KeeloqFrameSBase GetWirelessDeviceSerialNumber(ConnectionInputModel inputModel);
        void WriteConfiguration(WriteMemoryInputModel inputModel, DateTime? dateTime = null);
        IDevice ReadConfiguration(ReadMemoryInputModel inputModel);
        void UpdateFirmware(FirmwareUpdateInputModel inputModel);
        void RestoreDefaults(WriteMemoryInputModel inputModel);
        void ReadEventsHistory(ReadHistoryInputModel inputModel);
        /// <summary>
        /// Returns a plain object, so callers must know what the implementation in use hands back.
        /// </summary>
        object RemoveDevices(WriteMemoryInputModel inputModel, ICollection<int> deviceIds, SnapL_DeviceType deviceTypes);
        void TestSmartHomeScene(ConnectionInputModel inputModel, string sceneName, IEnumerable<JallanorAction> actions);
        SmartDevicesDetectModel WritePairUnpairSmart(WriteMemoryInputModel inputModel, SnapL_ControlPanelMode newMode);
        ICollection<SmartDevice> RefreshSmartDevices(WriteMemoryInputModel inputModel);
        ICollection<SectionValue> ReadSmartDeviceData(ReadMemoryInputModel inputModel, uint id, ICollection<int> advancedParams);
        void WriteSmartDeviceData(WriteMemoryInputModel inputModel, ICollection<SectionValue> deviceSections);
        /// <summary>
        /// Callers that pass nothing get true; the flag's name matches
        /// ISnapService.SetDiagnosticModeRequest.
        /// </summary>
        void EndConnection(bool isSetDiagnosticModeRequest = true);
    }
}
