using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// A configuration was loaded and every view has been built from it.
    /// </summary>
    public class ConfigurationFullyInitializedMessage : MvxMessage
    {
        public ConfigurationFullyInitializedMessage(object sender) : base(sender)
        {
        }
    }
}
