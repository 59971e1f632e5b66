using Application.Core.Domain.Monitor.MonitorEvents;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    public class ReceivedMonitorEventMessage : MvxMessage
    {
        /// <summary>
        /// Typed as the base class, so one message can carry any kind of monitor event.
        /// </summary>
        public MonitorEventBase MonitorEvent { get; }
        
        public ReceivedMonitorEventMessage(object sender, MonitorEventBase monitorEvent) : base(sender)
        {
            MonitorEvent = monitorEvent;
        }
    }
}
