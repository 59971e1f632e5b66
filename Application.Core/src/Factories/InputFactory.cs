using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Utils;

namespace Application.Core.Factories
{
    /// <summary>
    /// Builds device inputs: new ones with the device defaults, and device copies of edited
    /// (observable) inputs. A copy gets its own partition map and section list.
    /// </summary>
    public static class InputFactory
    {
        /// <summary>
        /// A new control-panel zone: 30 s delay and 3 disruptions before interlocking (the
        /// defaults of the memory map), unassigned in every partition of the open device.
        /// </summary>
        public static CpxWiredInput GetCpxWiredInput(short id)
        {
            var input = new CpxWiredInput();
            SetCpxDefaults(input, id, InputMode.NC);
            return input;
        }

        public static CpxWiredInput GetCpxWiredInput(ICpxInput input)
        {
            var copy = new CpxWiredInput();
            CopyCpxInput(input, copy);
            return copy;
        }

        /// <summary>
        /// Partitions start empty: the caller adds one entry per partition of its device.
        /// </summary>
        public static TransmitterWiredInput GetTransmitterWiredInput(short id)
        {
            return new TransmitterWiredInput
            {
                Id = id,
                Name = string.Empty,
                Mode = InputMode.NC
            };
        }

        public static TransmitterWiredInput GetTransmitterWiredInput(ITransmitterWiredInput input)
        {
            return new TransmitterWiredInput
            {
                Id = input.Id,
                Name = input.Name.StringClone(),
                Mode = input.Mode,
                Partitions = new Dictionary<short, bool>(input.Partitions ?? new Dictionary<short, bool>()),
                Sensitivity = input.Sensitivity,
                IsInterlocking = input.IsInterlocking,
                InterlockingViolations = input.InterlockingViolations,
                InterlockingDuration = input.InterlockingDuration,
                ResponseType = input.ResponseType,
                IsLocked = input.IsLocked
            };
        }

        /// <summary>
        /// A new wireless zone on the device's line (its Number).
        /// </summary>
        public static WirelessInput GetWirelessInput(WirelessDevice device)
        {
            var input = new WirelessInput { WirelessDevice = device };
            SetCpxDefaults(input, (short)device.Number, InputMode.Wireless);
            return input;
        }

        public static WirelessInput GetWirelessInput(IWirelessInput input)
        {
            var copy = new WirelessInput();
            CopyWirelessInput(input, copy);
            return copy;
        }

        /// <summary>
        /// A keypad is a wireless zone whose device is a keypad; it is not assigned to any
        /// partition until the caller chooses them.
        /// </summary>
        public static WirelessInput GetWirelessKeypad(WirelessDevice device)
        {
            return GetWirelessInput(device);
        }

        public static WirelessInput GetWirelessKeypad(IWirelessInput keypad)
        {
            return GetWirelessInput(keypad);
        }

        private static void SetCpxDefaults(CpxWiredInput input, short id, InputMode mode)
        {
            input.Id = id;
            input.Name = string.Empty;
            input.Mode = mode;
            input.ResponseType = InputResponseType.Instant;
            input.Delay = (uint)Converters.TenMilisecondsToSeconds(CpxInputDelay.Default);
            input.InterlockingDisruptions = CpxInputInterlockingDisruptions.Default;
            input.Partitions = PartitionFactory.GetUnassignedPartitions();
        }

        private static void CopyCpxInput(ICpxInput input, CpxWiredInput copy)
        {
            copy.Id = input.Id;
            copy.Name = input.Name.StringClone();
            copy.Mode = input.Mode;
            copy.Partitions = new Dictionary<short, bool>(input.Partitions ?? new Dictionary<short, bool>());
            copy.ResponseType = input.ResponseType;
            copy.IsInterlocking = input.IsInterlocking;
            copy.InterlockingDisruptions = input.InterlockingDisruptions;
            copy.Sensitivity = input.Sensitivity;
            copy.IsInterlockingPermanent = input.IsInterlockingPermanent;
            copy.IsInterlockingAfterTimeForExit = input.IsInterlockingAfterTimeForExit;
            copy.Delay = input.Delay;
            copy.IsAlarmAfterTimeForExit = input.IsAlarmAfterTimeForExit;
            copy.IsIgnoreDuringArming = input.IsIgnoreDuringArming;
            copy.IsChime = input.IsChime;
            copy.SnapLSections = input.SnapLSections?.ToList() ?? new List<Domain.Snap.Packets.SectionValue>();
        }

        private static void CopyWirelessInput(IWirelessInput input, WirelessInput copy)
        {
            CopyCpxInput(input, copy);
            copy.WirelessDevice = input.WirelessDevice?.Clone() as WirelessDevice;
            copy.SignalAlarmWithLED = input.SignalAlarmWithLED;
            copy.VeryFrequentAlarms = input.VeryFrequentAlarms;
            copy.ExternalWiredDetector = input.ExternalWiredDetector;
        }
    }
}
