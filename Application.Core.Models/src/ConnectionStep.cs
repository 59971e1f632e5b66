using Application.Core.Domain.Device;
using Application.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Resources;

namespace Application.Core.Models
{
    /// <summary>
    /// Connection steps for progress bar
    /// </summary>
    public class ConnectionStep : UniversalValuesList
    {
        /// <summary>
        /// The numbers here are the step ids. They are not contiguous (7 is absent), so code must
        /// not treat them as positions in a list.
        /// </summary>
        public static UniversalValue Connecting = new UniversalValue(0, Resource.ConnectionStepConnecting, isThinking: true);
        public static UniversalValue DetectingDevice = new UniversalValue(1, Resource.ConnectionStepDetectingDevice, isThinking: true);
        public static UniversalValue ReadingConfiguration = new UniversalValue(2, Resource.ConnectionStepReadingConfiguration);
        /// <summary>
        /// Read users and user telephone numbers, in v9 also extracted sirens and detectors
        /// </summary>
        public static UniversalValue ReadingUsers = new UniversalValue(3, Resource.ConnectionStepReadingUsers);
        /// <summary>
        /// Read FM v9 Sirens and Detectors
        /// </summary>
        public static UniversalValue ReadingDevices = new UniversalValue(4, Resource.ConnectionStepReadingDevices);
        /// <summary>
        /// Write only config without S1/S2, User or wireless data
        /// Used for example to restore backup
        /// </summary>
        public static UniversalValue WritingConfiguration = new UniversalValue(5, Resource.ConnectionStepWritingConfiguration);
        /// <summary>
        /// Write only User data, TEL List, S1/S2  -> only FM v9
        /// </summary>
        public static UniversalValue WritingUserRelated = new UniversalValue(6, String.Empty);
        /// <summary>
        /// Write only V9 wirelees data, sirens and detectors
        /// </summary>
        public static UniversalValue WritingDevices = new UniversalValue(8, String.Empty);
        /// <summary>
        /// Write date and time
        /// </summary>
        public static UniversalValue WritingDateTime = new UniversalValue(9, Resource.ConnectionStepWritingDateTime);
        /// <summary>
        /// Transferring FW file
        /// </summary>
        public static UniversalValue SendingFirmware = new UniversalValue(10, Resource.ConnectionStepSendingFirmware);
        /// <summary>
        /// Swapping device firmware banks
        /// </summary>
        public static UniversalValue SwappingFirmware = new UniversalValue(11, Resource.ConnectionStepSwappingFirmware, isThinking: true);

        public static UniversalValue ReadingEventHistory = new UniversalValue(12, Resource.ConnectionStepReadingEventHistory);

        public static UniversalValue ReadingDeviceInfo = new UniversalValue(13, Resource.ConnectionStepReadingDeviceInfo);

        public static UniversalValue ReadingSmartDevice = new UniversalValue(14, Resource.ReadingSmartDeviceParameters);

        public static UniversalValue WritingSmartDevice = new UniversalValue(15, Resource.WritingSmartDeviceParameters);

        public static UniversalValue SwitchingPanelMode = new UniversalValue(16, Resource.SwitchControlPanelMode);
        
        public static UniversalValue RemovingDevices = new UniversalValue(17, Resource.RemoveDevices);
        /// <summary>
        /// Write only Smart Home parameters, not declared by the Avalon protocol, use 0x13 as request code
        /// </summary>
        public static UniversalValue WritingSmartHomeConfiguration = new UniversalValue(18, Resource.WritingSmartHomeConfiguration);
        /// <summary>
        /// Read Smart Home parameters, not declared by the Avalon protocol, use 0x11 as request code
        /// </summary>
        public static UniversalValue ReadingSmartHomeConfiguration = new UniversalValue(19, Resource.ReadingSmartHomeConfiguration);

        public static UniversalValue SynchronizingData = new UniversalValue(20, Resource.ConnectionStepSynchronizingData);
        
        public static UniversalValue WritingSmartHomeScene = new UniversalValue(21, Resource.WritingSmartHomeScene);
        
        public static UniversalValue RunningSmartHomeScene = new UniversalValue(22, Resource.RunningSmartHomeScene);

        /// <summary>
        /// Builds the step title from the kinds of items the device actually holds. For example, 2
        /// users, no remotes and 1 smart tag gives "&lt;Writing&gt; &lt;Users&gt;,
        /// &lt;PelvivioKeys&gt;". If every count is 0, the result is the writing text plus a trailing
        /// space. The device and its Counts must not be null.
        /// </summary>
        public static string GetStepWriteUserRelatedName(IDevice device)
        {
            List<string> list = new List<string>();
            if (device.Counts.Users > 0)
            {
                list.Add(Resource.ConnectionStepItem_Users);
            }
            if (device.Counts.RemoteControllers > 0)
            {
                list.Add(Resource.ConnectionStepItem_Remotes);
            }
            if (device.Counts.SmartTags > 0)
            {
                list.Add(Resource.ConnectionStepItem_PelvivioKeys);
            }
            return Resource.ConnectionStepWriting + " " + string.Join(", ", list.ToArray());
        }

        /// <summary>
        /// Lists wireless kinds by what the device supports, not by how many it holds. With no
        /// support flags set, the result is the writing text plus a trailing space.
        /// </summary>
        public static string GetStepWriteDevicesName(IDevice device)
        {
            List<string> list = new List<string>();
            if (device.Properties.Support.WirelessDevice)
            {
                list.Add(Resource.ConnectionStepItem_Detectors);
            }
            if (device.Properties.Support.WirelessSiren)
            {
                list.Add(Resource.ConnectionStepItem_Sirens);
            }
            if (device.Properties.Support.WirelessKeypad)
            {
                list.Add(Resource.ConnectionStepItem_Keypads);
            }
            return Resource.ConnectionStepWriting + " " + string.Join(", ", list.ToArray());
        }
    }
}
