using System.Collections.Generic;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.RemoteControllers;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Remote controller that users can be assigned to. It carries a function per button and the
    /// button images.
    /// </summary>
    public class RemoteControllerObservable : UserAssignableDeviceObservable, IRemoteController
    {
        private UniversalValue[] _buttonFunctions;
        public UniversalValue[] ButtonFunctions
        {
            get => _buttonFunctions;
            set => SetProperty(ref _buttonFunctions, value);
        }

        public IList<string> ButtonImageNames { get; }

        /// <summary>
        /// Remote controllers always start in group 5 under the Remote title.
        /// </summary>
        public override ModelGroup Group { get; set; } = new ModelGroup { GroupId = (long)GroupType.Remote, GroupTitle = Functions.EnumDescriptionToString(GroupType.Remote) };

        public RemoteControllerObservable(
            IRemoteController remoteController,
            ICollection<IUser> users)
        : base(remoteController, users)
        {
            ButtonFunctions = remoteController.ButtonFunctions;
            // Stays null when the wireless device is not a RemoteController. It has no setter, so
            // this is its only assignment.
            ButtonImageNames = (remoteController.WirelessDevice as Application.Core.Domain.WirelessDevices.RemoteControllers.RemoteController)?.ButtonsImageNames;
        }

        /// <summary>
        /// The copy is built by the factory from this observable's current values.
        /// </summary>
        public override object Clone() => RemoteControllerFactory.GetRemoteController(this);
    }
}
