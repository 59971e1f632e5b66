using System.Collections.Generic;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Users;
using Application.Core.Resources;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices
{
    /// <summary>
    /// Stag30 smart tag view; the users and the tag are handed unchanged to SmartTagObservable.
    /// </summary>
    public class Stag30SmartTagObservable : SmartTagObservable
    {
        public Stag30SmartTagObservable(ICollection<IUser> users, ISmartTag smartTag)
            : base(users, smartTag)
        {
        }
    }
}
