using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices.SmartTags.Models;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class SmartTagObservableFactory
    {
        /// <summary>
        /// Tags whose wireless device is a Stag30SmartTag get the dedicated subclass. Any other
        /// device, including a null WirelessDevice, gets the base observable.
        /// </summary>
        public static SmartTagObservable GetSmartTagObservable(ICollection<IUser> users, ISmartTag smartTag)
        {
            SmartTagObservable instance = null;

            if (smartTag.WirelessDevice is Stag30SmartTag)
            {
                instance = new Stag30SmartTagObservable(users, smartTag);
            }
            else
            {
                instance = new SmartTagObservable(users, smartTag);
            }

            return instance;
        }
    }
}
