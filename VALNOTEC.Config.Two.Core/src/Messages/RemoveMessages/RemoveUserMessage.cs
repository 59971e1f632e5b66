using System;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages.RemoveMessages
{
    public class RemoveUserMessage : MvxMessage
    {
        public UserObservable User { get; }
        public Action RemovedAction { get; }

        /// <summary>
        /// RemovedAction is the caller's callback; this message only carries it and never invokes
        /// it.
        /// </summary>
        public RemoveUserMessage(object sender, UserObservable user, Action removedAction) : base(sender)
        {
            User = user;
            RemovedAction = removedAction;
        }
    }
}
