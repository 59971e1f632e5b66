using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace Application.Core.Factories
{
    /// <summary>
    /// Builds the smart tags of a control panel.
    /// </summary>
    public static class SmartTagFactory
    {
        /// <summary>
        /// A new tag on the device's slot (its Number), assigned to nobody.
        /// </summary>
        public static SmartTag GetSmartTag(WirelessDevice device)
        {
            return new SmartTag
            {
                Id = device.Number,
                WirelessDevice = device,
                User = UserFactory.GetUnassignedUser()
            };
        }

        /// <summary>
        /// A new tag assigned to nobody; the "nobody" user of the given list is used when it has
        /// one, so the tag shows the same entry as the others.
        /// </summary>
        public static SmartTag GetSmartTag(ICollection<IUser> users, WirelessDevice device)
        {
            var smartTag = GetSmartTag(device);
            smartTag.User = users.FirstOrDefault(u => u.Id == UserFactory.UnassignedUserId) ?? smartTag.User;
            return smartTag;
        }

        public static SmartTag GetSmartTag(ISmartTag smartTag)
        {
            var sections = (smartTag as SmartTag)?.SnapLSections
                           ?? (smartTag as UserAssignableDeviceObservable)?.SnapLSections;

            return new SmartTag
            {
                Id = smartTag.Id,
                WirelessDevice = smartTag.WirelessDevice?.Clone() as WirelessDevice,
                User = smartTag.User == null ? UserFactory.GetUnassignedUser() : UserFactory.GetUser(smartTag.User),
                SnapLSections = sections?.ToList() ?? new List<SectionValue>()
            };
        }
    }
}
