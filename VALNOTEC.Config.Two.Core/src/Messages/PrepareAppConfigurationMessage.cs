using VALNOTEC.Config.Two.Core.Models;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The application configuration is about to be saved; subscribers put their settings into it.
    /// </summary>
    public class PrepareAppConfigurationMessage : MvxMessage
    {
        public AppConfigurationBase Configuration { get; }

        public PrepareAppConfigurationMessage(object sender, AppConfigurationBase configuration) : base(sender)
        {
            Configuration = configuration;
        }
    }
}
