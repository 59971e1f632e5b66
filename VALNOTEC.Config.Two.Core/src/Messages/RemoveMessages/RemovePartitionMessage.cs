using System;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages.RemoveMessages
{
    public class RemovePartitionMessage : MvxMessage
    {
        public CpxPartitionObservable Partition { get; }
        public Action RemovedAction { get; }

        /// <summary>
        /// RemovedAction is the caller's callback; this message only carries it and never invokes
        /// it.
        /// </summary>
        public RemovePartitionMessage(object sender, CpxPartitionObservable partition, Action removedAction) : base(sender)
        {
            Partition = partition;
            RemovedAction = removedAction;
        }
    }
}
