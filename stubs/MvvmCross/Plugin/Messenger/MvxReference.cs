// Stand-in for the MvvmCross library: how the messenger holds a subscription's delivery action.
namespace MvvmCross.Plugin.Messenger
{
    public enum MvxReference
    {
        /// <summary>
        /// The subscription lives as long as its token is referenced.
        /// </summary>
        Weak,

        /// <summary>
        /// The subscription lives until it is unsubscribed.
        /// </summary>
        Strong
    }
}
