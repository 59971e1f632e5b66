// Stands in for the OSM server connection until its client is written: every operation that needs
// the server refuses with an OsmClientException, since no OSM server connection is available.
using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Exceptions;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// Connection to a device through the OSM server. No OSM server client exists yet, so each
    /// call that needs the server throws an OsmClientException instead of reaching a device.
    /// </summary>
    public class OsmConnectionService : IConnectionService
    {
        private const string NoServerConnection = "No OSM server connection is available.";

        public IDevice GetConnectedDevice()
        {
            throw new OsmClientException(NoServerConnection);
        }

        public ConnectionSteps GetConnectionSteps(ConnectionTaskType taskType, IDevice device = null)
        {
            return ConnectionService.ConnectionStepsHelper.GetConnectionSteps(ConnectionService.ConnectionStepsHelper.ConnectionChannel.Osm, taskType, device);
        }

        public KeeloqFrameSBase GetWirelessDeviceSerialNumber(ConnectionInputModel inputModel)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public void WriteConfiguration(WriteMemoryInputModel inputModel, DateTime? dateTime = null)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public IDevice ReadConfiguration(ReadMemoryInputModel inputModel)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public void UpdateFirmware(FirmwareUpdateInputModel inputModel)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public void RestoreDefaults(WriteMemoryInputModel inputModel)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public void ReadEventsHistory(ReadHistoryInputModel inputModel)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public object RemoveDevices(WriteMemoryInputModel inputModel, ICollection<int> deviceIds, SnapL_DeviceType deviceTypes)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public void TestSmartHomeScene(ConnectionInputModel inputModel, string sceneName, IEnumerable<JallanorAction> actions)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public SmartDevicesDetectModel WritePairUnpairSmart(WriteMemoryInputModel inputModel, SnapL_ControlPanelMode newMode)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public ICollection<SmartDevice> RefreshSmartDevices(WriteMemoryInputModel inputModel)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public ICollection<SectionValue> ReadSmartDeviceData(ReadMemoryInputModel inputModel, uint id, ICollection<int> advancedParams)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public void WriteSmartDeviceData(WriteMemoryInputModel inputModel, ICollection<SectionValue> deviceSections)
        {
            throw new OsmClientException(NoServerConnection);
        }

        public void EndConnection(bool isSetDiagnosticModeRequest = true)
        {
            throw new OsmClientException(NoServerConnection);
        }
    }
}
