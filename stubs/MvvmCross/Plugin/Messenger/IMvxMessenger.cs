// Stand-in for the MvvmCross library: the publish/subscribe messenger.
using System;

namespace MvvmCross.Plugin.Messenger
{
    public interface IMvxMessenger
    {
        /// <summary>
        /// Delivers message to the subscriptions of exactly TMessage: the plain ones on the
        /// publishing thread before Publish returns, the main-thread ones through the dispatcher.
        /// </summary>
        void Publish<TMessage>(TMessage message)
            where TMessage : MvxMessage;

        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage;

        /// <summary>
        /// As Subscribe, with each delivery run through IMvxMainThreadAsyncDispatcher.
        /// </summary>
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken token)
            where TMessage : MvxMessage;

        /// <summary>
        /// The number of live subscriptions to TMessage.
        /// </summary>
        int CountSubscriptionsFor<TMessage>()
            where TMessage : MvxMessage;
    }
}
