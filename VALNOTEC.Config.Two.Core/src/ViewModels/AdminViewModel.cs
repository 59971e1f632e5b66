/*
 * Edits the administrator user: the name and code items copy every change back into the
 * UserObservable, and the screen's validity depends on the code item alone. Initialize must be
 * called with the user before use. It prepares the items, drops the name item when the panel lacks
 * user names, and grants the admin arm and disarm on every partition slot. When a
 * PartitionsChangedMessage arrives, partition display info is rebuilt from the panel's partition
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core.Domain.Partitions;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class AdminViewModel : UserBaseViewModel
    {
        /// <summary>
        /// The screen is valid exactly when the code item validates; the name is not checked.
        /// </summary>
        public override bool Validates => _code.Validates;

        #region Constructor

        /// <summary>
        /// Groups are built and change actions attached here, so the items exist before Initialize
        /// fills them.
        /// </summary>
        public AdminViewModel(IMemoryMapService memoryMapService, IDataContext context) : base(memoryMapService, context)
        {
            //Initialize Groups
            InitializeGroups();

            //Actions
            AddActions();

            //Subscriptions
            _subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate, MvxReference.Strong));
        }
        #endregion

        #region Private Methods

        private void Validate(ValidateMessage message)
        {
            // Passes the code item with a location label built from the Users and Admin resources.
            ValidatorAssistant.AddIfWrong(message, _code, Resource.Users + " -> " + Resource.Admin, this);
        }

        public void Initialize(UserObservable user)
        {
            //Device Properties
            DeviceProperties = _context.CurrentContext.Properties;

            // User
            User = user;

            Init();

            //Remove fields if unsupported
            if (!DeviceProperties.Support.UserName)
            {
                // The name item leaves the group but still receives the user's name below.
                GeneralOptionsGroup.Items.Remove(_name);
            }

            _name.Value = user.Name;
            _name.Hint = Resource.Admin;
            _code.Value = user.Code;

            //Initialize partitions
            User.Partitions.Clear();
            // PartitionInfo is reset to an empty list here; RefreshPartitions rebuilds it.
            User.PartitionInfo = new List<ListItemPartitionModel>();
            // Every partition index from 0 up to the panel's partition count gets combined Arm and
            // Disarm access; e.g. a count of 4 adds keys 0 to 3, and the Clear above means earlier
            // entries never survive a repeat call.
            for (int i = 0, c = _context.CurrentContext.Counts.Partitions; i < c; i++)
            {
                User.Partitions.Add(i, (byte)(PartitionsAccess.Arm | PartitionsAccess.Disarm));
            }

            ViewAppearing();
        }

        /// <summary>
        /// Each item's change action copies its edited value straight into User, so User must be
        /// set before any edit.
        /// </summary>
        private void AddActions()
        {
            //_name
            _name.ChangeStateAction = () =>
            {
                User.Name = _name.Value;
            };

            //_code
            _code.ChangeStateAction = () =>
            {
                User.Code = _code.Value;
            };
        }

        private void PartitionsChanged(PartitionsChangedMessage obj)
        {
            RefreshPartitions();
        }

        private void InitializeGroups()
        {
            //GeneralOptionsGroup
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _name,
                _code
            };

            //PartitionsGroup
            PartitionsGroup.Items = new List<ListItemModel>();
        }

        protected override void RefreshPartitions()
        {
            // Only CPX device contexts are handled here; for any other context PartitionInfo is
            // left as it was.
            if (_context.CurrentContext is ICpxDevice device)
            {
                // The sentinels mark the minimum and maximum as unset, and the loop finds the
                // lowest and highest partition id.
                var initialPartition = -1;
                var lastPartition = -2;
                foreach (var partition in device.Partitions)
                {
                    if (initialPartition == -1 || partition.Id < initialPartition)
                        initialPartition = partition.Id;
                    if (lastPartition == -2 || partition.Id > lastPartition)
                        lastPartition = partition.Id;
                }

                // One slot per id in the range, true where a partition exists; e.g. ids 2, 3 and 5
                // give length 4 holding true, true, false, true. With no partitions the sentinels
                // give length 0.
                var partitionTypes = new bool[lastPartition - initialPartition + 1];
                foreach (var partition in device.Partitions)
                    partitionTypes[partition.Id - initialPartition] = true;

                User.PartitionInfo = PartitionHelper.CreatePartitionInfo(partitionTypes.ToList());
            }
        }
        #endregion
    }
}
