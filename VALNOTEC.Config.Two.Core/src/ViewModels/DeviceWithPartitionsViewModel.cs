/*
 * Keeps a checkbox list of the device's partitions in step with both the partitions currently on
 * the observable device and the derived class's Id-to-state dictionary. The constructor starts the
 * group empty. RefreshPartitions, also run on a partitions-changed message, drops rows whose
 * partitions are gone, rebuilds the remaining rows, inserts new partitions in Id order, links each
 * row's tick to SetPartition and seeds missing dictionary entries. Every refresh or tick rebuilds
 * the PartitionsInfo summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models.DataFillModels;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Domain.Partitions;
using System.Collections;
using VALNOTEC.Config.Two.Core.Messages;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using VALNOTEC.Config.Two.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract class DeviceWithPartitionsViewModel: BaseViewModel, IPartitionHolderViewModel
    {
        protected readonly IDataContext _context;
        protected GroupListItemModel _partitionsGroup;
        protected bool _partitionGroupIsVisible;

        /// <summary>
        /// Keyed by partition Id as Int16. RefreshPartitions adds missing keys and SetPartition
        /// only updates existing ones, so the dictionary must accept Add.
        /// </summary>
        public abstract IDictionary<Int16, bool> Partitions { get; }
        public abstract IList<ListItemPartitionModel> PartitionsInfo { get; set; }

        public GroupListItemModel PartitionsGroup
        {
            get => _partitionsGroup;
            set => SetProperty(ref _partitionsGroup, value);
        }

        public bool PartitionGroupIsVisible
        {
            get => _partitionGroupIsVisible;
            set => SetProperty(ref _partitionGroupIsVisible, value);
        }

        protected virtual void PartitionsChanged(PartitionsChangedMessage obj)
        {
            RefreshPartitions();
        }

        public DeviceWithPartitionsViewModel(IDataContext context) : base()
        {
            _context = context;
            // This must run before InitializePartitions, which assigns Items on this object.
            PartitionsGroup = new GroupListItemModel { Text = Resource.Partitions };
            PartitionGroupIsVisible = true;
            InitializePartitions();
        }

        protected void InitializePartitions()
        {
            PartitionsGroup.Items = new List<ListItemModel>();
        }

        protected void RefreshPartitions()
        {
            // Keeps only rows whose Id still exists on the device and replaces each with a fresh
            // row. Checked comes from the dictionary, falling back to false rather than IsDefault.
            // IsVisible carries over, and Text and ExtraData are re-read from the device. Single
            // throws if the device lists an Id twice.
            PartitionsGroup.Items = PartitionsGroup.Items.Where(e => _context.ObservableDevice.Partitions.Count(x => x.Id == e.Id) > 0)
                .Select(e => new MovableCheckableListItemModel
                {
                    Checked = Partitions.ContainsKey((short)e.Id) ? Partitions[(short)e.Id] : false,
                    Id = e.Id,
                    IsVisible = e.IsVisible,
                    Text = _context.ObservableDevice.Partitions.Single(x => x.Id == e.Id).DisplayNameFull,
                    ExtraData = _context.ObservableDevice.Partitions.Single(x => x.Id == e.Id)
                })
                .Cast<ListItemModel>()
                .ToList();


            foreach (IPartition partition in _context.ObservableDevice.Partitions)
            {
                if (PartitionsGroup.Items.Count(x => x.Id == partition.Id) <= 0)
                {
                    // Scans for the first row with a larger Id so that new rows keep Id order when
                    // the list is already sorted. For example, with rows 1, 3, 5 and new Id 4, the
                    // scan stops at index 2. If no row is larger, index equals the count and the
                    // row is appended.
                    int index = 0;
                    bool foundIndex = false;
                    while (!foundIndex && index < PartitionsGroup.Items.Count())
                    {
                        if (PartitionsGroup.Items[index].Id > partition.Id)
                        {
                            foundIndex = true;
                        }
                        else
                        {
                            index++;
                        }
                    }
                    // A new partition's state comes from the dictionary, else from its IsDefault
                    // flag.
                    PartitionsGroup.Items.Insert(
                        index,
                        new MovableCheckableListItemModel
                        {
                            IsVisible = true,
                            Text = partition.DisplayNameFull,
                            Id = partition.Id,
                            Checked = Partitions.ContainsKey(partition.Id) ? Partitions[partition.Id] : partition.IsDefault,
                            ExtraData = partition
                        });
                }
            }

            foreach (ListItemModel partition in PartitionsGroup.Items)
            {
                CheckableListItemModel item = partition as CheckableListItemModel;
                if (item != null)
                {
                    // The lambda captures this iteration's item, so each row writes back only its
                    // own state.
                    partition.ChangeStateAction = () => { SetPartition(item); };

                    // Adds only missing keys, so a stored state is never overwritten by the row's
                    // tick. Entries for removed partitions stay in the dictionary.
                    if (!this.Partitions.ContainsKey((Int16) item.Id))
                    {
                        Partitions.Add((Int16) item.Id, item.Checked);
                    }
                }

            }

            UpdatePartitionDisplay();
        }

        private void UpdatePartitionDisplay()
        {
            // The summary is rebuilt from all current rows each time rather than patched.
            PartitionsInfo = PartitionHelper.CreatePartitionInfo(PartitionsGroup.Items.Cast<CheckableListItemModel>().ToList());
        }

        private void SetPartition(CheckableListItemModel partitionItem)
        {
            // Unknown Ids are ignored here, because RefreshPartitions seeds every row's Id first.
            if (Partitions.ContainsKey((Int16)partitionItem.Id))
            {
                Partitions[(Int16)partitionItem.Id] = partitionItem.Checked;
            }

            UpdatePartitionDisplay();
        }

        public void NavigateConnectedPartitionCommand(object element)
        {
            // A null element publishes nothing.
            if (element == null) return;
            _messenger.Publish(new LeftMenuSelectMessage(this, MenuItemType.Partitions,
                element));
        }
    }
}
