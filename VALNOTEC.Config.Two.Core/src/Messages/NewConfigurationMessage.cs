using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Third step of loading a configuration: the data context already holds the new device and subscribers build their state from it.
    /// </summary>
    public class NewConfigurationMessage : MvxMessage
    {
        public NewConfigurationMessage(object sender) : base(sender)
        {
        }
    }
}
