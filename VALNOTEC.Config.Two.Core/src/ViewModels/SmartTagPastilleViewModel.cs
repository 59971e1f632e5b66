/*
 * Drives the settings screen for one smart tag (pastille) bound to a SmartTagObservable: a user
 * combo pushes its choice into the observable. Initialize must run before the screen is used,
 * because every property reads SmartTag. ViewAppearing rebuilds the user choices, since users can
 * be added, removed or given the tag on the users screen. UpdateContext stores the tag's user in
 * the resync counter of its radio device, where the panel keeps it, and adds the finished tag to
 * the device.
 */
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Factories;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class SmartTagPastilleViewModel : UserAssignableDeviceViewModel<SmartTagObservable>
    {
        private SmartTagObservable _smartTag;
        public SmartTagObservable SmartTag
        {
            get => _smartTag;
            set => SetProperty(ref _smartTag, value);
        }

        protected override SmartTagObservable Device
        {
            get => SmartTag;
            set => SmartTag = value;
        }

        public SmartTagPastilleViewModel(IDataContext context) : base(context)
        {
        }

        /// <summary>
        /// Non-CPX devices are skipped. The panel keeps a tag's user in the resync counter of its
        /// radio device; an unassigned tag stores the unassigned user id.
        /// </summary>
        public override void UpdateContext(IDevice device, bool validates = true)
        {
            if (!(device is ICpxDevice cpxDevice))
                return;

            if (SmartTag.WirelessDevice?.KeeloqCounter != null)
            {
                SmartTag.WirelessDevice.KeeloqCounter.Resync = SmartTag.User?.Id ?? UserFactory.UnassignedUserId;
            }

            cpxDevice.SmartTags.Add(SmartTagFactory.GetSmartTag(SmartTag));
        }
    }
}
