using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// First step of loading a configuration: subscribers drop what they hold of the previous one and count themselves in IConfigurationService.DoneClearances.
    /// </summary>
    public class ClearConfigurationMessage : MvxMessage
    {
        public ClearConfigurationMessage(object sender) : base(sender)
        {
        }
    }
}
