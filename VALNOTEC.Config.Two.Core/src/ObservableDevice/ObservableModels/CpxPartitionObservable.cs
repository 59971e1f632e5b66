/*
 * Wraps one alarm partition as a bindable object. Its settings sit in backing fields, and their
 * setters raise change notifications. The Id and Name setters also raise notices for the numbered
 * and display names that are computed from them. The copy constructor fills every setting from an
 * ICpxPartition, and Clone passes the object to PartitionFactory to build a domain partition back
 * from it.
 */
using System;
using Application.Core.Domain.Partitions;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class CpxPartitionObservable : MvxNotifyPropertyChanged, ICpxPartition, IListItem, IPartitionDisplayer
    {
        private short _id;
        private IList<ListItemPartitionModel> _partitionInfo;
        private string _name;
        private bool _isDefault;
        private short _timeForExit;
        private short _alarmTime;
        private bool _isSoundSignallingOfTimeForEntry;
        private bool _isSoundSignallingOfTimeForExit;
        private bool _isAutoArmingTime;
        private TimeSpan _autoArmingTime;
        private bool _isAutoDisarmingTime;
        private TimeSpan _autoDisarmingTime;

        /// <summary>
        /// Zero-based id. Changing it also notifies Number and DisplayNameFull, which are computed
        /// from it and have no setters of their own.
        /// </summary>
        public short Id
        {
            get => _id;
            set 
            {
                SetProperty(ref _id, value);
                RaisePropertyChanged(() => Number);
                RaisePropertyChanged(() => DisplayNameFull);
            }
        }

        /// <summary>
        /// The copy constructor does not fill this, so it stays null until a caller assigns it.
        /// </summary>
        public IList<ListItemPartitionModel> PartitionInfo
        {
            get => _partitionInfo;
            set => SetProperty(ref _partitionInfo, value);
        }

        /// <summary>
        /// One-based number for display: Id 0 shows as 1, and Id 4 shows as 5.
        /// </summary>
        public short Number => (short)(Id + 1);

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

        public string IconResourceName => "Home";

        /// <summary>
        /// A null, empty or blank-only name falls back to CpxPartition.GetDefaultName for the
        /// current id; any other name is returned as stored, without trimming.
        /// </summary>
        public string DisplayName => 
            !string.IsNullOrEmpty(_name?.Trim()) 
                ? _name 
                : CpxPartition.GetDefaultName(_id);

        /// <summary>
        /// Example: Id 2 with a blank Name gives "3. " followed by the default name for id 2; with
        /// Name set, it gives "3. " followed by that name.
        /// </summary>
        public string DisplayNameFull => string.Format("{0}. {1}", Number, DisplayName);

        public bool IsDefault
        {
            get => _isDefault;
            set => SetProperty(ref _isDefault, value);
        }

        public string DefaultText => Resource.ForNewDevicesAndUsers;

        /// <summary>Время выхода</summary>
        public short TimeForExit
        {
            get => _timeForExit;
            set => SetProperty(ref _timeForExit, value);
        }

        public short AlarmTime
        {
            get => _alarmTime;
            set => SetProperty(ref _alarmTime, value);
        }

        public bool IsSoundSignallingOfTimeForEntry
        {
            get => _isSoundSignallingOfTimeForEntry;
            set => SetProperty(ref _isSoundSignallingOfTimeForEntry, value);
        }

        public bool IsSoundSignallingOfTimeForExit
        {
            get => _isSoundSignallingOfTimeForExit;
            set => SetProperty(ref _isSoundSignallingOfTimeForExit, value);
        }

        public bool IsAutoArmingTime
        {
            get => _isAutoArmingTime;
            set => SetProperty(ref _isAutoArmingTime, value);
        }

        public TimeSpan AutoArmingTime
        {
            get => _autoArmingTime;
            set => SetProperty(ref _autoArmingTime, value);
        }

        public bool IsAutoDisarmingTime
        {
            get => _isAutoDisarmingTime;
            set => SetProperty(ref _isAutoDisarmingTime, value);
        }

        public TimeSpan AutoDisarmingTime
        {
            get => _autoDisarmingTime;
            set => SetProperty(ref _autoDisarmingTime, value);
        }

        public CpxPartitionObservable()
        {
        }

        /// <summary>
        /// Every property is set through its setter, so each one raises its notices even on this
        /// new object; PartitionInfo is left unset.
        /// </summary>
        public CpxPartitionObservable(ICpxPartition partition)
        {
            Id = partition.Id;
            Name = Functions.StringClone(partition.Name);
            IsDefault = partition.IsDefault;
            TimeForExit = partition.TimeForExit;
            AlarmTime = partition.AlarmTime;
            IsSoundSignallingOfTimeForEntry = partition.IsSoundSignallingOfTimeForEntry;
            IsSoundSignallingOfTimeForExit = partition.IsSoundSignallingOfTimeForExit;
            IsAutoArmingTime = partition.IsAutoArmingTime;
            AutoArmingTime = partition.AutoArmingTime;
            IsAutoDisarmingTime = partition.IsAutoDisarmingTime;
            AutoDisarmingTime = partition.AutoDisarmingTime;
        }

        /// <summary>
        /// Lists that show items through ToString get the numbered name rather than the bare name.
        /// </summary>
        public override string ToString()
        {
            return DisplayNameFull;
        }

        /// <summary>
        /// Builds a new domain partition from this object's current values through
        /// PartitionFactory, which is how edits are carried back into the domain model.
        /// </summary>
        public object Clone()
        {
            return PartitionFactory.GetPartition(this);
        }
    }
}
