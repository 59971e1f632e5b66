// Stand-in for the MvvmCross library: the messenger.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions =
            new Dictionary<Type, Dictionary<Guid, Subscription>>();

        public void Publish<TMessage>(TMessage message)
            where TMessage : MvxMessage
        {
            foreach (var subscription in LiveSubscriptions(typeof(TMessage)))
            {
                if (subscription.DeliveryAction is not Action<TMessage> deliveryAction)
                {
                    continue;
                }

                if (subscription.OnMainThread)
                {
                    MvxMainThreadAsyncDispatcher.Current.ExecuteOnMainThreadAsync(() => deliveryAction(message));
                }
                else
                {
                    deliveryAction(message);
                }
            }
        }

        /// <summary>
        /// Subscribe takes no tag here, unlike MvvmCross, whose Subscribe also accepts an optional
        /// tag; this stub also offers no SubscribeOnThreadPoolThread.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, false);
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, true);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token)
            where TMessage : MvxMessage
        {
            Remove(typeof(TMessage), token.Id);
        }

        public int CountSubscriptionsFor<TMessage>()
            where TMessage : MvxMessage
        {
            return LiveSubscriptions(typeof(TMessage)).Count;
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, bool onMainThread)
            where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var subscriptions))
                {
                    subscriptions = _subscriptions[typeof(TMessage)] = new Dictionary<Guid, Subscription>();
                }

                subscriptions[id] = new Subscription(deliveryAction, reference, onMainThread);
            }

            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), deliveryAction);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(messageType, out var subscriptions))
                {
                    subscriptions.Remove(id);
                }
            }
        }

        /// <summary>
        /// The subscriptions to messageType whose delivery action is still alive; the others are
        /// dropped.
        /// </summary>
        private List<Subscription> LiveSubscriptions(Type messageType)
        {
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(messageType, out var subscriptions))
                {
                    return new List<Subscription>();
                }

                foreach (var dead in subscriptions.Where(s => s.Value.DeliveryAction == null).Select(s => s.Key).ToList())
                {
                    subscriptions.Remove(dead);
                }

                return subscriptions.Values.ToList();
            }
        }

        /// <summary>
        /// A strong subscription holds its delivery action; a weak one only refers to it, and the
        /// token keeps it alive.
        /// </summary>
        private sealed class Subscription
        {
            private readonly Delegate _strong;
            private readonly WeakReference<Delegate> _weak;

            public Subscription(Delegate deliveryAction, MvxReference reference, bool onMainThread)
            {
                if (reference == MvxReference.Strong)
                {
                    _strong = deliveryAction;
                }
                else
                {
                    _weak = new WeakReference<Delegate>(deliveryAction);
                }

                OnMainThread = onMainThread;
            }

            public bool OnMainThread { get; }

            public Delegate DeliveryAction => _strong ?? (_weak.TryGetTarget(out var deliveryAction) ? deliveryAction : null);
        }
    }
}
