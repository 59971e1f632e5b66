using MvvmCross.Plugin.Messenger;

namespace Application.Core.MvvmApp.Messages
{
    /// <summary>
    /// Published when the connection settings have been saved.
    /// </summary>
    public class ConnectionSettingsSavedMessage : MvxMessage
    {
        public ConnectionSettingsSavedMessage(object sender) : base(sender)
        {
        }
    }
}
