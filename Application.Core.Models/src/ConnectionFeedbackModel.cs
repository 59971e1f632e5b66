using Application.Core.Utils;
using Application.Core.Domain.Device;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.Core.Models
{
    /// <summary>
    /// Hooks between the connection logic and the host UI. The Action members report progress and
    /// state. The Func members ask for data and are awaited, so the flow waits until the host
    /// answers.
    /// </summary>
    public class ConnectionFeedbackModel
    {
        public Action ReceivedMessageFromDevice { get; set; }
        /// <summary>
        /// Percent of progress
        /// </summary>
        public Action<int> ChangeProgressValue { get; set; }
        /// <summary>
        /// True if AU is writing
        /// </summary>
        public Action<bool> IsWritingConfiguration { get; set; }
        /// <summary>
        /// Name of current step
        /// </summary>
        public Action<UniversalValue> UpdateStepNumber { get; set; }
        /// <summary>
        /// New device
        /// </summary>
        public Action<IDevice> UpdateDeviceSteps { get; set; }
        /// <summary>
        /// Download FW file
        /// </summary>
        /// <returns>FW code String</returns>
        public Func<uint, Task<string>> GetSnapCode { get; set; }
        /// <summary>
        /// Get OSM password and device serial number
        /// </summary>
        public Func<Exception, Task<OsmDataModel>> GetOsmData { get; set; }
        /// <summary>
        /// Get user password to OSM
        /// </summary>
        public Func<Task<string>> GetOsmPassword { get; set; }
        /// <summary>
        /// Get service code for firmware update if not found in firmware file
        /// </summary>
        public Func<Task<string>> GetFirmwareUpdatePassword { get; set; }
        /// <summary>
        /// Given a version string and the device, the host returns a yes/no decision.
        /// </summary>
        public Func<string,IDevice,Task<bool>> CheckFirmwareVersion { get; set; }
        /// <summary>
        /// Asks the host for a yes/no answer before a dual-SIM write goes to a single-SIM device.
        /// </summary>
        public Func<Task<bool>> AskDualSimWriteForSingleSim { get; set; }
        /// <summary>
        /// Hands the host a batch of warning texts in one call.
        /// </summary>
        public Action<ICollection<string>> AddWarnings { get; set; }
    }
}
