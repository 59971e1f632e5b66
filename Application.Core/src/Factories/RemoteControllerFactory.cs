using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace Application.Core.Factories
{
    /// <summary>
    /// Builds the remote controllers of a control panel.
    /// </summary>
    public static class RemoteControllerFactory
    {
        /// <summary>
        /// The user number the device stores for a controller slot that belongs to nobody.
        /// </summary>
        public const byte NotAssigned = UserFactory.UnassignedUserId;

        /// <summary>
        /// The default layout of the buttons, in button order.
        /// </summary>
        private static readonly UniversalValue[] DefaultButtonFunctions =
        {
            ButtonFunction.Arm,
            ButtonFunction.Disarm,
            ButtonFunction.SilentAlarm,
            ButtonFunction.Alarm
        };

        /// <summary>
        /// A new controller on the device's slot (its Number), assigned to nobody, with the default
        /// function on each of its buttons. Every panel model starts from the same layout.
        /// </summary>
        public static RemoteController GetRemoteController(WirelessDevice device, DeviceType deviceType)
        {
            var buttonsCount = (device as Domain.WirelessDevices.RemoteControllers.RemoteController)?.ButtonsImageNames.Count
                               ?? DefaultButtonFunctions.Length;

            return new RemoteController
            {
                Id = device.Number,
                WirelessDevice = device,
                User = UserFactory.GetUnassignedUser(),
                ButtonFunctions = Enumerable.Range(0, buttonsCount)
                    .Select(i => DefaultButtonFunctions[i % DefaultButtonFunctions.Length])
                    .ToArray()
            };
        }

        public static RemoteController GetRemoteController(IRemoteController remoteController)
        {
            var sections = (remoteController as RemoteController)?.SnapLSections
                           ?? (remoteController as UserAssignableDeviceObservable)?.SnapLSections;

            return new RemoteController
            {
                Id = remoteController.Id,
                WirelessDevice = remoteController.WirelessDevice?.Clone() as WirelessDevice,
                User = remoteController.User == null ? UserFactory.GetUnassignedUser() : UserFactory.GetUser(remoteController.User),
                ButtonFunctions = remoteController.ButtonFunctions?.ToArray() ?? new UniversalValue[0],
                SnapLSections = sections?.ToList() ?? new List<SectionValue>()
            };
        }
    }
}
