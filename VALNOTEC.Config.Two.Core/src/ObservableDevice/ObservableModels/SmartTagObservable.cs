using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices.SmartTags.Models;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;
using System;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Observable for a proximity tag that can be assigned to a user.
    /// </summary>
    public class SmartTagObservable : UserAssignableDeviceObservable, ISmartTag, ICloneable
    {
        /// <summary>
        /// Every tag is listed in the SmartTag group, titled by that enum value's description.
        /// </summary>
        public override ModelGroup Group { get; set; } = new ModelGroup()
        {
            GroupId = (long)GroupType.SmartTag,
            GroupTitle = GroupType.SmartTag.EnumDescriptionToString()
        };

        public SmartTagObservable(ICollection<IUser> users, ISmartTag smartTag) : base(smartTag, users)
        {
        }

        #region ICloneable Members

        /// <summary>
        /// Returns a domain tag built by SmartTagFactory, not a SmartTagObservable.
        /// </summary>
        public override object Clone() => SmartTagFactory.GetSmartTag(this);

        #endregion ICloneable Members
    }
}
