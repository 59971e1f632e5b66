using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages.ConfigurationMessages
{
    public class ClearChannelFromMapMessage : MvxMessage
    {
        public IDevice Device { get; set; }
        public IEnumerable<ChannelType> ChannelsToClear { get; set; }

        /// <summary>
        /// ChannelsToClear is held as given, so a deferred query runs again each time a receiver
        /// enumerates it.
        /// </summary>
        public ClearChannelFromMapMessage(object sender, Application.Core.Domain.Device.IDevice device, IEnumerable<ChannelType> channelsToClear) : base(sender)
        {
            Device = device;
            ChannelsToClear = channelsToClear;
        }
    }
}
