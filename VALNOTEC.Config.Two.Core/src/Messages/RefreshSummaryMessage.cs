using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    public class RefreshSummaryMessage : MvxMessage
    {
        public bool RefreshMain { get; set; }
        public bool RefreshDevices { get; set; }
        public bool RefreshChannels { get; set; }
        public bool RefreshUsers { get; set; }
        
        /// <summary>
        /// The single-argument form asks for every section to be refreshed.
        /// </summary>
        public RefreshSummaryMessage(object sender) : this(sender, true)  
        {
        }
        
        /// <summary>
        /// Sets all four flags to refreshAll; callers passing false then switch on only the
        /// sections they need.
        /// </summary>
        public RefreshSummaryMessage(object sender, bool refreshAll) : base(sender)
        {
            RefreshMain = RefreshDevices = RefreshChannels = RefreshUsers = refreshAll;
        }
    }
}
