/*
 * Wraps one output as a bindable object that can take its default name from the device it belongs
 * to. The two-argument constructor copies every field from an ICpxOutput and keeps the device for
 * name formatting. It also moves the item to another list group when the device reports
 * WirelessSirenWithoutZones. The Id and Name setters raise notices for both display names,
 * AddOrUpdateSection keeps one SnapL section per type, and Clone rebuilds a domain output through
 * OutputFactory.
 */
using Application.Core.Domain.Device;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class CpxWiredOutputObservable : MvxNotifyPropertyChanged, ICpxOutput, IListItem, IPartitionDisplayer, IGroupedModel
    {
        private ushort _id;
        private string _name;
        private OutputType _type;
        private uint _duration;
        private bool _isEmergencyButtonFire;
        private bool _isEmergencyButtonHelp;
        private bool _isEmergencyButtonPanic;
        private bool _isBistable;
        private IDictionary<short, bool> _partitions;
        private IList<ListItemPartitionModel> _partitionInfo;
        /// <summary>
        /// Set only by the two-argument constructor. It stays null for objects built with no
        /// arguments, which then have no formatted default name.
        /// </summary>
        private readonly IDevice _device;

        /// <summary>
        /// Zero-based id. The setter notifies both display names because both are computed from it.
        /// </summary>
        public virtual ushort Id
        {
            get => _id;
            set
            {
                SetProperty(ref _id, value);
                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => DisplayNameWithNumber);
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => DisplayNameWithNumber);
            }
        }

        public OutputType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public uint Duration
        {
            get => _duration;
            set => SetProperty(ref _duration, value);
        }

        public bool IsEmergencyButtonFire
        {
            get => _isEmergencyButtonFire;
            set => SetProperty(ref _isEmergencyButtonFire, value);
        }

        public bool IsEmergencyButtonHelp
        {
            get => _isEmergencyButtonHelp;
            set => SetProperty(ref _isEmergencyButtonHelp, value);
        }

        public bool IsEmergencyButtonPanic
        {
            get => _isEmergencyButtonPanic;
            set => SetProperty(ref _isEmergencyButtonPanic, value);
        }

        public bool IsBistable
        {
            get => _isBistable;
            set => SetProperty(ref _isBistable, value);
        }

        public IDictionary<short, bool> Partitions
        {
            get => _partitions;
            set => SetProperty(ref _partitions, value);
        }

        public IList<ListItemPartitionModel> PartitionInfo
        {
            get => _partitionInfo;
            set => SetProperty(ref _partitionInfo, value);
        }

        public virtual string IconResourceName => "Out";

        /// <summary>
        /// A non-blank Name wins. Otherwise, a device that implements IOutputFormattingDevice
        /// formats a name for this output; without such a device, the stored Name is returned as
        /// is, even if null or blank.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return !string.IsNullOrEmpty(Name?.Trim())
                    ? Name
                    : _device is IOutputFormattingDevice ? (_device as IOutputFormattingDevice).FormatOutputName(this) : Name;
            }
        }
        /// <summary>
        /// Example: Id 0 with Name "Siren" gives "1. Siren"; unlike inputs, no named-line form is
        /// used here.
        /// </summary>
        public virtual string DisplayNameWithNumber => string.Format("{0}. {1}", (Id + 1), DisplayName);

        public override string ToString()
        {
            return DisplayNameWithNumber;
        }

        public ICollection<SectionValue> SnapLSections { get; set; } = new List<SectionValue>();

        /// <summary>
        /// Starts in group 2 with the WiredOutput title. CheckIfDoesntContainZoneNumber may change
        /// both fields, but only on this instance, since each object creates its own ModelGroup.
        /// </summary>
        public ModelGroup Group { get; set; } = new ModelGroup()
        {
            GroupId = (long)GroupType.WiredOutput,
            GroupTitle = GroupType.WiredOutput.EnumDescriptionToString()
        };

        public CpxWiredOutputObservable()
        {
            Partitions = new Dictionary<short, bool>();
            SnapLSections = new List<SectionValue>();
        }

        /// <summary>
        /// The device is stored after the property setters run, and the group check runs last, once
        /// all fields are copied. The new Partitions dictionary keeps edits away from the source
        /// output's dictionary. SnapLSections and PartitionInfo are not copied.
        /// </summary>
        public CpxWiredOutputObservable(IDevice device, ICpxOutput output):this()
        {
            Id = output.Id;
            Name = Functions.StringClone(output.Name);
            Type = output.Type;
            Duration = output.Duration;
            IsBistable = output.IsBistable;
            Partitions = new Dictionary<short, bool>(output.Partitions);
            IsEmergencyButtonFire = output.IsEmergencyButtonFire;
            IsEmergencyButtonHelp = output.IsEmergencyButtonHelp;
            IsEmergencyButtonPanic = output.IsEmergencyButtonPanic;
            _device = device;
            CheckIfDoesntContainZoneNumber(device);
        }

        /// <summary>
        /// Edits the fields of the existing Group object in place, and Group itself raises no
        /// change notice. A null device, or one without WirelessSirenWithoutZones, keeps group 2.
        /// </summary>
        private void CheckIfDoesntContainZoneNumber(IDevice device)
        {
            if (device == null)
            {
                return;
            }
            if (device.Properties.Support.WirelessSirenWithoutZones)
            {
                Group.GroupId = (long)GroupType.Output;
                Group.GroupTitle = GroupType.Output.EnumDescriptionToString();
            }
        }
        
        /// <summary>
        /// Same rule as for inputs: an existing section of the same Type is updated in place with
        /// CopyFrom; otherwise the given instance is added.
        /// </summary>
        public void AddOrUpdateSection(SectionValue section)
        {
            if (SnapLSections.Any(s => s.Type == section.Type))
            {
                SnapLSections.First(s => s.Type == section.Type).CopyFrom(section);
            }
            else
            {
                SnapLSections.Add(section);
            }
        }

        /// <summary>
        /// Builds a domain output from the current values through OutputFactory; it is virtual, so
        /// derived outputs can override it.
        /// </summary>
        public virtual object Clone()
        {
            return OutputFactory.GetCpxWiredOutput(this);
        }
    }
}
