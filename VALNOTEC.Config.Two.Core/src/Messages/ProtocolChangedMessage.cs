using Application.Core.Domain.Device;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The protocol is fixed at construction, so every receiver sees the same value.
    /// </summary>
    public class ProtocolChangedMessage : MvxMessage
    {
        public MonitoringStationProtocolType ProtocolType { get; }

        public ProtocolChangedMessage(object sender, MonitoringStationProtocolType protocolType) : base(sender)
        {
            ProtocolType = protocolType;
        }
    }
}
