using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Published last when a configuration was loaded, after the new configuration messages. The
    /// flags tell which baselines are taken from the loaded device: the file context (what a save
    /// compares against) and the device context (what a write compares against), and whether the
    /// views write their values back with validation.
    /// </summary>
    public class ConfigurationLoadedMessage : MvxMessage
    {
        public bool UpdateFileContext { get; }

        public bool UpdateDeviceContext { get; }

        public bool ValidateErrors { get; }

        public ConfigurationLoadedMessage(object sender, bool updateFileContext, bool updateDeviceContext, bool validateErrors = true)
            : base(sender)
        {
            UpdateFileContext = updateFileContext;
            UpdateDeviceContext = updateDeviceContext;
            ValidateErrors = validateErrors;
        }
    }
}
