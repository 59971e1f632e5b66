/*
 * A remote controller of a control panel. Clone also clones the radio device and the button
 * function array, and keeps the user reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Utils;

namespace Application.Core.Domain.RemoteController
{
    public class RemoteController : IRemoteController, ICloneable
    {
        public uint Id { get; set; }
        public IUser User { get; set; }
        public WirelessDevice WirelessDevice { get; set; }
        public UniversalValue[] ButtonFunctions { get; set; } = new UniversalValue[0];
        public ICollection<SectionValue> SnapLSections { get; set; } = new List<SectionValue>();

        public object Clone()
        {
            var clone = (RemoteController)MemberwiseClone();
            clone.WirelessDevice = WirelessDevice?.Clone() as WirelessDevice;
            clone.ButtonFunctions = ButtonFunctions?.ToArray();
            clone.SnapLSections = SnapLSections?.ToList();
            return clone;
        }

        /// <summary>
        /// The same remote controller: id, user, radio device and button functions.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is RemoteController remoteController
                && remoteController.Id == Id
                && remoteController.User?.Id == User?.Id
                && Equals(remoteController.WirelessDevice, WirelessDevice)
                && (remoteController.ButtonFunctions ?? new UniversalValue[0]).Select(f => f?.Value)
                    .SequenceEqual((ButtonFunctions ?? new UniversalValue[0]).Select(f => f?.Value));
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
