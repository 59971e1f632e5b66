using System;
using Application.Core.MvvmApp.ViewModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages.RemoveMessages
{
    public class RemoveDeviceMessage : MvxMessage
    {
        public BaseViewModel ViewModel { get; }
        public Action RemovedAction { get; }
        
        /// <summary>
        /// RemovedAction is the caller's callback; this message only carries it and never invokes
        /// it.
        /// </summary>
        public RemoveDeviceMessage(object sender, BaseViewModel viewModel, Action removedAction) : base(sender)
        {
            ViewModel = viewModel;
            RemovedAction = removedAction;
        }
    }
}
