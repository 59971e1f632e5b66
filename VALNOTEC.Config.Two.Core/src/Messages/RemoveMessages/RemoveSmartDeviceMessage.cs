using System;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages.RemoveMessages
{
    public class RemoveSmartDeviceMessage : MvxMessage
    {
        public SmartDeviceObservable SmartDevice { get; }
        public Action RemovedAction { get; }

        /// <summary>
        /// RemovedAction is the caller's callback; this message only carries the smart device and
        /// callback and never invokes it.
        /// </summary>
        public RemoveSmartDeviceMessage(object sender, SmartDeviceObservable smartDevice, Action removedAction) : base(sender)
        {
            SmartDevice = smartDevice;
            RemovedAction = removedAction;
        }
    }
}
