using System;
using System.Linq.Expressions;
using Application.Core.Domain.Device;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Factories;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Output wrapper for a wireless output. Its numbers continue after the wired outputs, and it
    /// is grouped by whether the device supports wireless sirens with or without zones.
    /// </summary>
    public class CpxWirelessOutputObservable : CpxWiredOutputObservable, ICpxWirelessOutput
    {
        private WirelessDevice _wirelessDevice;

        public WirelessDevice WirelessDevice
        {
            get => _wirelessDevice;
            set => SetProperty(ref _wirelessDevice, value);
        }

        public override string IconResourceName => WirelessDevice.IconResourceName;

        /// <summary>
        /// OutputZone is built from Id, so changing Id must also notify OutputZone.
        /// </summary>
        public override ushort Id
        {
            get => base.Id;
            set
            {
                base.Id = value;

                RaisePropertyChanged(() => OutputZone);
            }
        }

        public ushort OutputNumberOffset { get; }

        /// <summary>
        /// With zone numbering, this shows the wireless device's Number plus one. Otherwise it
        /// shows Id plus the offset, e.g. Id 0 with 4 wired outputs gives "5".
        /// </summary>
        private string OutputNumber =>
            DisplayZoneNumberInName ? $"{WirelessDevice.Number + 1}" : $"{Id + OutputNumberOffset}";

        public string OutputZone => $"{Resource.Output} {Id + OutputNumberOffset}";

        public override string DisplayNameWithNumber
        {
            get
            {
                // A null, empty or whitespace-only Name falls back to the wireless device's own
                // text.
                var name = string.IsNullOrEmpty(Name?.Trim()) ? _wirelessDevice.ToString() : Name;

                return $"{Id + OutputNumberOffset}. " + (DisplayZoneNumberInName ? $"({WirelessDevice.Number + 1}) " : "") + name;
            }
        }

        public override string DisplayName
        {
            get
            {
                var name = string.IsNullOrEmpty(Name?.Trim()) ? _wirelessDevice.ToString() : Name;

                return $"{OutputNumber}. " + name;
            }
        }

        private readonly bool DisplayZoneNumberInName;

        public CpxWirelessOutputObservable(IDevice device, WirelessOutput output) : base(device, output)
        {
            Id = output.Id;
            WirelessDevice = output.WirelessDevice;
            // Wired count plus one, so wireless output numbers start right after the last wired
            // one. With 8 wired outputs, Id 0 shows as 9.
            OutputNumberOffset = (ushort)(device.Counts.WiredOutputs + 1);
            DisplayZoneNumberInName = device.Properties.Support.WirelessSirenWithZones;
            // This is the default group. CheckIfDoesntContainZoneNumber runs after it so it can
            // move the output to group 3.
            Group.GroupId = (long)GroupType.DevicesWithZones;
            Group.GroupTitle = Functions.EnumDescriptionToString(GroupType.DevicesWithZones);
            CheckIfDoesntContainZoneNumber(device);
        }

        private void CheckIfDoesntContainZoneNumber(IDevice device)
        {
            if (device == null) return;
            if (device.Properties.Support.WirelessSirenWithoutZones)
            {
                Group.GroupId = (long)GroupType.Output;
                Group.GroupTitle = Functions.EnumDescriptionToString(GroupType.Output);
            }
        }

        public override string ToString() => DisplayName;

        public override object Clone() => OutputFactory.GetWirelessOutput(this);
    }
}
