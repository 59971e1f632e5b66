using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Resources;
using Application.Core.Utils;
using Functions = Application.Core.Utils.Functions;
using MvvmCross;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Bindable copy of a wired input. The copying constructor gives it its own partition
    /// dictionary, so edits here do not change the source input's dictionary.
    /// </summary>
    public class WiredInputTransmitterObservable : MvxNotifyPropertyChanged, IListItem, ITransmitterWiredInput
    {
        private short _id;
        private string _name;
        private InputMode _mode;
        private InputResponseType _responseType;
        private uint _sensitivity;
        private bool _isInterlocking;
        private uint _interlockingViolations;
        private uint _interlockingPeriod;
        private IDictionary<short, bool> _partitions;
        private IList<ListItemPartitionModel> _partitionInfo;

        private readonly IDataContext _context;
        private readonly IDevice _device;

        public short Id
        {
            get { return _id; }
            set
            {
                SetProperty(ref _id, value);
                // DisplayName is built from Id and Name, so a change to either has to refresh it.
                RaisePropertyChanged(() => DisplayName);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
                // Same reason as for Id: Name is part of DisplayName.
                RaisePropertyChanged(() => DisplayName);
            }
        }

        public InputMode Mode
        {
            get { return _mode; }
            set
            {
                SetProperty(ref _mode, value);
                RaisePropertyChanged(() => DisplayMode);
            }
        }

        public InputResponseType ResponseType
        {
            get { return _responseType; }
            set
            {
                SetProperty(ref _responseType, value);
                // Bound views re-read IsLocked when the response type changes, but IsLocked keeps
                // its own value and is not derived from ResponseType.
                RaisePropertyChanged(() => IsLocked);
            }
        }

        public uint Sensitivity
        {
            get { return _sensitivity; }
            set
            {
                SetProperty(ref _sensitivity, value);
            }
        }

        public string DisplayMode
        {
            get { return Functions.EnumDescriptionToString(Mode); }
        }

        public bool IsInterlocking
        {
            get { return _isInterlocking; }
            set
            {
                SetProperty(ref _isInterlocking, value);
            }
        }

        public uint InterlockingViolations
        {
            get { return _interlockingViolations; }
            set
            {
                SetProperty(ref _interlockingViolations, value);
            }
        }

        public uint InterlockingDuration
        {
            get { return _interlockingPeriod; }
            set
            {
                SetProperty(ref _interlockingPeriod, value);
            }
        }

        public IDictionary<short, bool> Partitions
        {
            get { return _partitions; }
            set
            {
                SetProperty(ref _partitions, value);
            }
        }

        public IList<ListItemPartitionModel> PartitionInfo
        {
            get { return _partitionInfo; }
            set
            {
                SetProperty(ref _partitionInfo, value);
            }
        }

        /// <summary>
        /// This is the partition whose arming input has this input's Id. Only
        /// PartitionTransmitterObservable entries are matched. The result is null when there is no
        /// observable device, no partition list or no match.
        /// </summary>
        private IPartition _armingPartition
        {
            get
            {
                if (_context.ObservableDevice == null || _context.ObservableDevice.Partitions == null) return null;
                return _context.ObservableDevice.Partitions.FirstOrDefault(p =>
                {
                    var obsPartition = p as PartitionTransmitterObservable;
                    return obsPartition != null && obsPartition.ArmingInput != null && obsPartition.ArmingInput.Id == Id;
                });
            }
        }

        public bool IsArmingInput
        {
            get { return _armingPartition != null; }
        }

        public string ArmingInputText
        {
            get
            {
                if (!IsArmingInput) return string.Empty;
                // The partition number is shown one-based: partition Id 0 is displayed as "1".
                return Resource.ArmingPartitionTemplate.Replace("{0}", (_armingPartition.Id + 1).ToString());
            }
        }
        public bool SupportNamedLines
        {
            get
            {
                return _context.CurrentContext.Properties.Support.NamedLines;
            }
        }

        public string IconResourceName
        {
            get { return "In"; }
        }

        public string DisplayName
        {
            // This needs _device to implement IInputFormattingDevice. Only the copying constructor
            // assigns _device.
            get { return (_device as IInputFormattingDevice).FormatInputName(this); }
        }

        public string DisplayNameShort
        {
            get { return (_device as IInputFormattingDevice).FormatInputNameShort(this); }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public WiredInputTransmitterObservable()
        {
            // The data context is taken from the IoC container. The arming lookup and
            // SupportNamedLines read it.
            _context = Mvx.IoCProvider.Resolve<IDataContext>();
            Partitions = new Dictionary<short, bool>();
        }

        public WiredInputTransmitterObservable(IDevice device, ITransmitterWiredInput input)
            :this()
        {
            Id = input.Id;
            Name = input.Name.StringClone();
            Mode = input.Mode;
            // This is a new dictionary holding the same entries as the source, so later edits stay
            // local to this object.
            Partitions = new Dictionary<short, bool>(input.Partitions);
            Sensitivity = input.Sensitivity;
            IsInterlocking = input.IsInterlocking;
            InterlockingDuration = input.InterlockingDuration;
            InterlockingViolations = input.InterlockingViolations;
            ResponseType = input.ResponseType;
            IsLocked = input.IsLocked;
            _device = device;
        }

        public virtual object Clone()
        {
            // The factory turns this observable back into a wired input object.
            return InputFactory.GetTransmitterWiredInput(this);
        }

        private bool _isLocked;
        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                SetProperty(ref _isLocked, value);
            }
        }
    }
}
