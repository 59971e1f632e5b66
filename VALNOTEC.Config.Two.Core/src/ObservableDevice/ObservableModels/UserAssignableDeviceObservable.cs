using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Base for wireless devices that belong to at most one user. The user is resolved against the
    /// supplied user list.
    /// </summary>
    public abstract class UserAssignableDeviceObservable : MvxNotifyPropertyChanged, IListItem, IGroupedModel
    {
        private WirelessDevice _wirelessDevice;
        public WirelessDevice WirelessDevice
        {
            get => _wirelessDevice;
            set => SetProperty(ref _wirelessDevice, value);
        }

        private uint _id;
        public uint Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private IUser _user;
        public IUser User
        {
            get => _user;
            set => SetProperty(ref _user, value);
        }

        public string IconResourceName
        {
            get
            {
                if (WirelessDevice != null)
                {
                    return WirelessDevice.IconResourceName;
                }
                // Fallback icon when no wireless device is attached.
                return "NoneIcon";
            }
        }

        public virtual ModelGroup Group { get; set; }

        public ICollection<SectionValue> SnapLSections { get; set; } = new List<SectionValue>();

        #region constructor

        public UserAssignableDeviceObservable(IUserAssignableWirelessDevice device, ICollection<IUser> users)
        {
            SnapLSections = new List<SectionValue>();

            // Placeholder owner for devices with no user. It is built per instance with no
            // partitions.
            UserObservable unassignedUser = new UserObservable(UserFactory.GetUnassignedUser(), 0, false);

            Id = device.Id;

            if (device.User == null)
            {
                User = unassignedUser;
            }
            else
            {
                // Single throws unless users holds exactly one entry with this id. Every assigned
                // id must therefore be present once in the list.
                User = device.User.Id != UserFactory.UnassignedUserId ? users.Single(e => (e.Id == device.User.Id)) : unassignedUser;
            }

            WirelessDevice = device.WirelessDevice;
        }

        #endregion constructor

        /// <summary>
        /// Keeps at most one section per Type. An existing entry is updated in place through
        /// CopyFrom, so other holders of that object see the new values.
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
        /// Produces "serial: device (user)". The user part is left out for the unassigned user, and
        /// id 0 is shown as the admin. Both WirelessDevice and User must be non-null.
        /// </summary>
        public override string ToString()
        {
            string serialNumber = WirelessDevice.SerialNumber.WirelessDeviceSerialNumberToString();

            string userName = string.Empty;
            if (User.Id != UserFactory.UnassignedUserId)
            {
                userName = User.Id == 0 ? $" ({Application.Core.Resources.Resource.Admin})" : $" ({string.Format(Application.Core.Resources.Resource.UserDefaultNameTemplate, User.Id)})";
            }
            return $"{serialNumber}: {WirelessDevice}{userName}";
        }

        public abstract object Clone();
    }
}
