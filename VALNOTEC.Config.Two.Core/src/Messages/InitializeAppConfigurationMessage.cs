using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The main view model is prepared and the application configuration may be applied.
    /// </summary>
    public class InitializeAppConfigurationMessage : MvxMessage
    {
        public InitializeAppConfigurationMessage(object sender) : base(sender)
        {
        }
    }
}
