using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The configuration holds invalid values and cannot be written or saved.
    /// </summary>
    public class WrongConfigurationMessage : MvxMessage
    {
        public WrongConfigurationMessage(object sender) : base(sender)
        {
        }
    }
}
