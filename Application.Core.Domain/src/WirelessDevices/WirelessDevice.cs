/*
 * A radio device known to the program. Models fix their name, role, radio, icon and the panel
 * types that accept them; JSON keeps the model through the Model property. Clone copies the
 * counters so the copy can be renumbered on its own.
 */
using System;
using Application.Core.Domain.Device;
using Application.Core.Domain.WirelessDevices.Keypads.Models;
using Application.Core.Domain.WirelessDevices.MagneticContacts.Models;
using Application.Core.Domain.WirelessDevices.MotionDetectors.Models;
using Application.Core.Domain.WirelessDevices.RemoteControllers.Models;
using Application.Core.Domain.WirelessDevices.SmartTags.Models;
using Application.Core.Utils;
using JsonSubTypes;
using Newtonsoft.Json;

namespace Application.Core.Domain.WirelessDevices
{
    [JsonConverter(typeof(JsonSubtypes), nameof(Model))]
    [JsonSubtypes.KnownSubType(typeof(Kp3wKeypad), nameof(Kp3wKeypad))]
    [JsonSubtypes.KnownSubType(typeof(Kp4wKeypad), nameof(Kp4wKeypad))]
    [JsonSubtypes.KnownSubType(typeof(Rc30RemoteController), nameof(Rc30RemoteController))]
    [JsonSubtypes.KnownSubType(typeof(Stag30SmartTag), nameof(Stag30SmartTag))]
    [JsonSubtypes.KnownSubType(typeof(Pir30MotionDetector), nameof(Pir30MotionDetector))]
    [JsonSubtypes.KnownSubType(typeof(Pircam30MotionDetector), nameof(Pircam30MotionDetector))]
    [JsonSubtypes.KnownSubType(typeof(Mc30MagneticContact), nameof(Mc30MagneticContact))]
    public class WirelessDevice : WirelessDeviceBase, ICloneable
    {
        /// <summary>
        /// The model class name, written to JSON so the model is restored on reading.
        /// </summary>
        public string Model => GetType().Name;

        [JsonIgnore]
        public virtual string Name => string.Empty;
        [JsonIgnore]
        public virtual string NameShortcut => string.Empty;
        [JsonIgnore]
        public virtual WirelessDeviceType Type => WirelessDeviceType.Detector;
        [JsonIgnore]
        public virtual RadioType RadioType => RadioType.Old;
        [JsonIgnore]
        public virtual string IconResourceName => "NoneIcon";
        [JsonIgnore]
        public virtual DeviceType[] AvailableDevices => new DeviceType[0];

        [JsonIgnore]
        public string SerialNumberReadable => SerialNumber.WirelessDeviceSerialNumberToString();

        [JsonIgnore]
        public string TypeAndSerialNumber => $"{NameShortcut} {SerialNumberReadable}";

        public override string ToString() => $"{NameShortcut} {Name}".Trim();

        public virtual object Clone()
        {
            var clone = (WirelessDevice)MemberwiseClone();
            clone.KeeloqCounter = KeeloqCounter == null ? null : new KeeloqCounter { Sync = KeeloqCounter.Sync, Resync = KeeloqCounter.Resync };
            return clone;
        }

        /// <summary>
        /// The same radio device: model, number in the panel, serial number and counters.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is WirelessDevice device
                && device.GetType() == GetType()
                && device.Number == Number
                && device.SerialNumber == SerialNumber
                && device.KeeloqCounter?.Sync == KeeloqCounter?.Sync
                && device.KeeloqCounter?.Resync == KeeloqCounter?.Resync;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(GetType(), SerialNumber);
        }
    }
}
