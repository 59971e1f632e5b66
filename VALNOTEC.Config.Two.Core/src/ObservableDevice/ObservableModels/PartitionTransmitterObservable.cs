using Application.Core.Domain.Inputs;
using Application.Core.Domain.Partitions;
using Application.Core.Factories;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Observable arming area with a name, an optional arming input and exit/entry delays.
    /// </summary>
    public class PartitionTransmitterObservable : MvxNotifyPropertyChanged, ITransmitterPartition, ICloneable, IListItem, IPartitionDisplayer
    {
        #region Id

        private short _id;

        public short Id
        {
            get => _id;
            set
            {
                SetProperty(ref _id, value);
                // Number and DisplayNameFull both derive from Id, so they are refreshed with it.
                RaisePropertyChanged(() => Number);
                RaisePropertyChanged(() => DisplayNameFull);
            }
        }

        private IList<ListItemPartitionModel> _partitionInfo;
        public IList<ListItemPartitionModel> PartitionInfo
        {
            get => _partitionInfo;
            set => SetProperty(ref _partitionInfo, value);
        }

        /// <summary>
        /// One-based number for display: Id 0 gives Number 1.
        /// </summary>
        public short Number => (short)(Id + 1);
        #endregion

        #region Name

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => DisplayNameFull);
            }
        }

        #endregion

        #region ArmingInput

        private IInput _armingInput;
        public IInput ArmingInput
        {
            get => _armingInput;
            set
            {
                SetProperty(ref _armingInput, value);
                RaisePropertyChanged(() => ArmingInputName);
            }
        }
        #endregion

        public string IconResourceName => "Home";

        #region names

        public string ArmingInputName => ArmingInput?.ToString() ?? Resource.NoArmingInput;

        /// <summary>
        /// A null or whitespace-only name falls back to the default name for _id.
        /// </summary>
        public string DisplayName => string.IsNullOrEmpty(_name?.Trim()) ? CpxPartition.GetDefaultName(_id) : _name;

        public string DisplayNameFull => DisplayName ?? "";

        #endregion

        #region TimeForExit

        private short _timeForExit;

        public short TimeForExit
        {
            get => _timeForExit;
            set => SetProperty(ref _timeForExit, value);
        }

        #endregion

        #region TimeForEntry

        private short _timeForEntry;

        public short TimeForEntry
        {
            get => _timeForEntry;
            set => SetProperty(ref _timeForEntry, value);
        }

        #endregion

        /// <summary>
        /// Always false; assignments are ignored.
        /// </summary>
        public bool IsDefault { get => false; set { } }

        #region constructors

        public PartitionTransmitterObservable()
        {
        }

        public PartitionTransmitterObservable(TransmitterPartition partition, IList<IInput> inputs, bool tamperInputAllowed)
        {
            Id = partition.Id;
            Name = partition.Name.StringClone();

            TimeForExit = partition.TimeForExit;
            TimeForEntry = partition.TimeForEntry;

            // With tamper inputs allowed, ArmingInputNumber is the input Id itself and a negative
            // value means none. Without them it is one-based: 3 selects input Id 2. When no input
            // matches, ArmingInput stays null and the name shows NoArmingInput.
            if (tamperInputAllowed && partition.ArmingInputNumber >= 0)
            {
                ArmingInput = inputs.FirstOrDefault(input => input.Id == partition.ArmingInputNumber);
            }

            // if for some reason armingInputId is 0 it gets ignored
            if (!tamperInputAllowed && partition.ArmingInputNumber > 0)
            {
                ArmingInput = inputs.FirstOrDefault(input => input.Id == partition.ArmingInputNumber - 1);
            }
        }

        #endregion

        public override string ToString()
        {
            return DisplayNameFull;
        }

        #region ICloneable Members

        /// <summary>
        /// Returns a domain TransmitterPartition built by the factory, not an observable.
        /// </summary>
        public object Clone() => PartitionFactory.GetTransmitterPartition(this);

        #endregion ICloneable Members
    }
}
