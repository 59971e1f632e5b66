using Application.Core.Models.NewZoneOrDevice;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    public class NewZoneOrDeviceMessage : MvxMessage
    {
        /// <summary>
        /// Wraps the new zone or device model; the property stays settable after sending.
        /// </summary>
        public NewZoneOrDevice NewZoneOrDevice { get; set; }

        public NewZoneOrDeviceMessage(object sender, NewZoneOrDevice newZoneOrDevice) : base(sender)
        {
            NewZoneOrDevice = newZoneOrDevice;
        }
    }
}
