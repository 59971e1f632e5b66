/*
 * A proximity tag of a control panel. Clone also clones the radio device and keeps the user
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;

namespace Application.Core.Domain.SmartTag
{
    public class SmartTag : ISmartTag, ICloneable
    {
        public uint Id { get; set; }
        public IUser User { get; set; }
        public WirelessDevice WirelessDevice { get; set; }
        public ICollection<SectionValue> SnapLSections { get; set; } = new List<SectionValue>();

        public object Clone()
        {
            var clone = (SmartTag)MemberwiseClone();
            clone.WirelessDevice = WirelessDevice?.Clone() as WirelessDevice;
            clone.SnapLSections = SnapLSections?.ToList();
            return clone;
        }

        /// <summary>
        /// The same smart tag: id, user and radio device.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is SmartTag smartTag
                && smartTag.Id == Id
                && smartTag.User?.Id == User?.Id
                && Equals(smartTag.WirelessDevice, WirelessDevice);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
