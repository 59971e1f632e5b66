using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Second step of loading a configuration: subscribers get ready for the new one and count themselves in IConfigurationService.DonePreparations.
    /// </summary>
    public class PrepareApplicationToNewConfigurationMessage : MvxMessage
    {
        public PrepareApplicationToNewConfigurationMessage(object sender) : base(sender)
        {
        }
    }
}
