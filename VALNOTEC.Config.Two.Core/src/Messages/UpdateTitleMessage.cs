using VALNOTEC.Config.Two.Core.Models;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Carries the title of the current configuration; null when no configuration is open.
    /// </summary>
    public class UpdateTitleMessage : MvxMessage
    {
        public ConfigurationTitle ConfigurationTitle { get; }

        public UpdateTitleMessage(object sender, ConfigurationTitle configurationTitle) : base(sender)
        {
            ConfigurationTitle = configurationTitle;
        }
    }
}
