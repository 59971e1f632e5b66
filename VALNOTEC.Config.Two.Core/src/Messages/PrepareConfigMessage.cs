using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The current configuration is about to be taken, e.g. attached to an issue report; views write their pending edits back to the device first.
    /// </summary>
    public class PrepareConfigMessage : MvxMessage
    {
        public PrepareConfigMessage(object sender) : base(sender)
        {
        }
    }
}
