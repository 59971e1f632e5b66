using System.Threading;

namespace Application.Core.Models
{
    /// <summary>
    /// Shared input for panel operations. Token allows the operation to be cancelled, and
    /// ConnectionFeedback carries the UI hooks.
    /// </summary>
    public class ConnectionInputModel
    {
        public CancellationToken Token { get; set; }
        public ConnectionFeedbackModel ConnectionFeedback { get; set; }
        /// <summary>
        /// Is true when first try to connect
        /// </summary>
        public bool IsFirstTryConnection { get; set; }
    }

    /// <summary>
    /// Data for building a new device object.
    /// </summary>
    public class CreateNewDeviceInputData
    {
        public Core.Domain.Device.DeviceType DeviceType { get; set; }
        public Core.Domain.MemoryMap.Config Config { get; set; }
        public Core.Domain.Connection.AuthorizationType AuthorizationType { get; set; }
        public uint SerialNumber { get; set; }
        public uint Firmware { get; set; }
        public uint Hardware { get; set; }
        public System.Collections.Generic.ICollection<Core.Domain.WirelessDevices.WirelessDevice> Detectors { get; set; }
        public System.Collections.Generic.ICollection<Core.Domain.WirelessDevices.WirelessDevice> Sirens { get; set; }
        public System.Collections.Generic.ICollection<Core.Domain.Users.User> Users { get; set; }
        public System.Collections.Generic.ICollection<Core.Domain.WirelessDevices.WirelessDevice> Keypads { get; set; }
        public System.Collections.Generic.ICollection<Core.Domain.WirelessDevices.WirelessDevice> RemoteControllers { get; set; }
        public System.Collections.Generic.ICollection<Core.Domain.WirelessDevices.WirelessDevice> SmartTags { get; set; }
        /// <summary>
        /// JALLANOR specific field
        /// </summary>
        public Core.Jallanor.Domain.Configuration.SmartHomeConfiguration SmartHomeConfiguration { get; set; }

        /// <summary>
        /// Every collection starts empty, so callers can add to it without a null check. Config and
        /// SmartHomeConfiguration start null.
        /// </summary>
        public CreateNewDeviceInputData()
        {
            Detectors = new System.Collections.Generic.List<Core.Domain.WirelessDevices.WirelessDevice>();
            Sirens = new System.Collections.Generic.List<Core.Domain.WirelessDevices.WirelessDevice>();
            Keypads = new System.Collections.Generic.List<Core.Domain.WirelessDevices.WirelessDevice>();
            RemoteControllers = new System.Collections.Generic.List<Core.Domain.WirelessDevices.WirelessDevice>();
            SmartTags = new System.Collections.Generic.List<Core.Domain.WirelessDevices.WirelessDevice>();
            Users = new System.Collections.Generic.List<Core.Domain.Users.User>();
        }
    }

    public class ReadHistoryInputModel : ConnectionInputModel
    {
        /// <summary>
        /// The handler gets each history sector as it arrives and returns a bool to the reader.
        /// </summary>
        public System.Func<Core.Domain.History.HistoryLogicalSector, bool> OnHistorySectorReceived { get; set; }
        /// <summary>
        /// Handlers invoked with the history info and the device basic info.
        /// </summary>
        public System.Action<Core.Domain.History.HistoryInfo> OnHistoryInfoReceived { get; set; }
        public System.Action<Core.Domain.Device.DeviceBasicInfo> OnDeviceBasicInfoReceived { get; set; }
        /// <summary>
        /// Pause flag for the history read.
        /// </summary>
        public bool IsPaused { get; set; }
    }

    public class ReadMemoryInputModel : ConnectionInputModel
    {
        /// <summary>
        /// Command request code for CPX2 - Smart
        /// </summary>
        public int? Mode { get; set; }
    }

    /// <summary>
    /// Carries both raw firmware bytes and a whole package, plus a code.
    /// </summary>
    public class FirmwareUpdateInputModel : ConnectionInputModel
    {
        public Core.Domain.Device.CpxDevice.ICpxDevice Device { get; set; }
        public byte[] FirmwareData { get; set; }
        public FirmwarePack FirmwarePack { get; set; }
        public string FirmwareCode { get; set; }
    }

    /// <summary>
    /// With the defaults, a new instance writes the configuration and the date/time only. The other
    /// write flags start false.
    /// </summary>
    public class WriteMemoryInputModel : ConnectionInputModel
    {
        public Core.Domain.Device.IDevice Device { get; set; }
        /// <summary>
        /// If WriteUserRelated + WriteDevices = false: will write full config
        /// Default write
        /// </summary>
        public bool WriteConfig { get; set; } = true;
        /// <summary>
        /// Only for FM v9
        /// </summary>
        public bool WriteUserRelated { get; set; }
        /// <summary>
        /// Only for FM v9
        /// </summary>
        public bool WriteDevices { get; set; }
        /// <summary>
        /// Selects the Smart Home configuration write.
        /// </summary>
        public bool WriteSmartHomeConfiguration { get; set; }
        /// <summary>
        /// Default write
        /// </summary>
        public bool WriteDateTime { get; set; } = true;
        /// <summary>
        /// Config should not be updated after Command 0x1C writing because it contains some file system parameters added by panel firmware
        /// </summary>
        public bool ConfigurationReReadSkip { get; set; }
        /// <summary>
        /// Invoked with the device basic info during the write.
        /// </summary>
        public System.Action<Core.Domain.Device.DeviceBasicInfo> OnDeviceBasicInfoReceived { get; set; }
    }
}
