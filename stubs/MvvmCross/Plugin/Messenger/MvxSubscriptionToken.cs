// Stand-in for the MvvmCross library: the handle of a messenger subscription.
using System;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Dispose ends the subscription. The token holds the delivery action, so a weak
    /// subscription stays alive exactly as long as its token.
    /// </summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _unsubscribe;
        private readonly Delegate _deliveryAction;

        internal MvxSubscriptionToken(Guid id, Action unsubscribe, Delegate deliveryAction)
        {
            Id = id;
            _unsubscribe = unsubscribe;
            _deliveryAction = deliveryAction;
        }

        internal Guid Id { get; }

        public void Dispose()
        {
            _unsubscribe();
        }
    }
}
