using Application.Core.Domain.Device;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    public class ReceivedDeviceBasicInfoMessage : MvxMessage
    {
        /// <summary>
        /// Type is fixed at construction, while SerialNumber can still be changed after sending.
        /// </summary>
        public DeviceType Type { get; }
        public string SerialNumber { get; set; }
        
        public ReceivedDeviceBasicInfoMessage(object sender, DeviceType type, string serialNumber) : base(sender)
        {
            Type = type;
            SerialNumber = serialNumber;
        }
    }
}
