using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Loading a configuration failed; the application returns to the start view.
    /// </summary>
    public class ConfigurationFailedToInitializeMessage : MvxMessage
    {
        public ConfigurationFailedToInitializeMessage(object sender) : base(sender)
        {
        }
    }
}
