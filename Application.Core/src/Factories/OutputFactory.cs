/*
 * Builds new outputs with device defaults and copies edited outputs into device objects. The wired
 * and wireless control-panel copies share CopyCpxOutput, which writes through the ICpxOutput
 * interface so one routine fills both classes; the wireless copy then adds its radio device and
 * output number offset. New control-panel and wireless outputs take their partition map from
 * PartitionFactory, which reads the open device from the data context, so the map's size depends
 * on which device is open at creation time.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Utils;

namespace Application.Core.Factories
{
    /// <summary>
    /// Builds device outputs: new ones with the device defaults, and device copies of edited
    /// (observable) outputs. A copy gets its own partition map, lists and section list.
    /// </summary>
    public static class OutputFactory
    {
        /// <summary>
        /// A new control-panel output, unassigned in every partition of the open device.
        /// </summary>
        public static CpxWiredOutput GetCpxWiredOutput(ushort id)
        {
            // With 4 partitions in the open device, Partitions holds keys 0 to 3, all false; with
            // no open device it is empty.
            return new CpxWiredOutput
            {
                Id = id,
                Name = string.Empty,
                Partitions = PartitionFactory.GetUnassignedPartitions()
            };
        }

        public static CpxWiredOutput GetCpxWiredOutput(ICpxOutput output)
        {
            var copy = new CpxWiredOutput();
            // The copy is built first and then filled, so the shared routine can also fill the
            // wireless subclass.
            CopyCpxOutput(output, copy);
            return copy;
        }

        /// <summary>
        /// Partitions start empty; every activation option is off.
        /// </summary>
        public static TransmitterWiredOutput GetTransmitterWiredOutput(ushort id)
        {
            return new TransmitterWiredOutput
            {
                Id = id
            };
        }

        public static TransmitterWiredOutput GetTransmitterWiredOutput(ITransmitterWiredOutput output)
        {
            // Each collection is rebuilt, so edits to the copy's map or lists do not change the
            // source's collections; a null source collection becomes an empty one.
            return new TransmitterWiredOutput
            {
                Id = output.Id,
                Partitions = new Dictionary<short, bool>(output.Partitions ?? new Dictionary<short, bool>()),
                ReactionTime = output.ReactionTime,
                ActivateWhenMobileDataWatchdog = output.ActivateWhenMobileDataWatchdog,
                ActivateWhenMobileNetworkWatchdog = output.ActivateWhenMobileNetworkWatchdog,
                ActivateWhenWifiDataWatchdog = output.ActivateWhenWifiDataWatchdog,
                ActivateWhenEthernetWatchdog = output.ActivateWhenEthernetWatchdog,
                ActivateWhenNoConnectionToServer = output.ActivateWhenNoConnectionToServer,
                ActivateWhenNoGsmSignal = output.ActivateWhenNoGsmSignal,
                ActivateWhenNoWifiSignal = output.ActivateWhenNoWifiSignal,
                ActivatePhoneNumbers = new List<string>(output.ActivatePhoneNumbers ?? new List<string>()),
                ActiveOutputByInputStates = new List<ActiveOutputByInputStates>(output.ActiveOutputByInputStates ?? new List<ActiveOutputByInputStates>())
            };
        }

        /// <summary>
        /// A new wireless output (siren) for the device; its output id is set by the caller.
        /// </summary>
        public static WirelessOutput GetWirelessOutput(WirelessDevice device)
        {
            return new WirelessOutput
            {
                Name = string.Empty,
                WirelessDevice = device,
                Partitions = PartitionFactory.GetUnassignedPartitions()
            };
        }

        public static WirelessOutput GetWirelessOutput(ICpxWirelessOutput output)
        {
            var copy = new WirelessOutput();
            CopyCpxOutput(output, copy);
            // A null device stays null, and so does a clone that is not a WirelessDevice, because
            // of the as cast.
            copy.WirelessDevice = output.WirelessDevice?.Clone() as WirelessDevice;
            // Set after the shared copy, which knows only the ICpxOutput members.
            copy.OutputNumberOffset = output.OutputNumberOffset;
            return copy;
        }

        /// <summary>
        /// The target is typed as the interface so that both CpxWiredOutput and WirelessOutput can
        /// be passed.
        /// </summary>
        private static void CopyCpxOutput(ICpxOutput output, ICpxOutput copy)
        {
            copy.Id = output.Id;
            copy.Name = output.Name.StringClone();
            copy.Type = output.Type;
            copy.Duration = output.Duration;
            copy.IsBistable = output.IsBistable;
            copy.IsEmergencyButtonFire = output.IsEmergencyButtonFire;
            copy.IsEmergencyButtonHelp = output.IsEmergencyButtonHelp;
            copy.IsEmergencyButtonPanic = output.IsEmergencyButtonPanic;
            // A new dictionary, so changing partition assignment on the copy leaves the edited
            // output untouched.
            copy.Partitions = new Dictionary<short, bool>(output.Partitions ?? new Dictionary<short, bool>());
            // ToList gives the copy its own list; a null section list becomes empty.
            copy.SnapLSections = output.SnapLSections?.ToList() ?? new List<SectionValue>();
        }
    }
}
