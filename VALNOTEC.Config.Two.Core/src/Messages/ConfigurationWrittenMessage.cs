using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The configuration was written to the device or saved to a file.
    /// </summary>
    public class ConfigurationWrittenMessage : MvxMessage
    {
        public ConfigurationWrittenMessage(object sender) : base(sender)
        {
        }
    }
}
