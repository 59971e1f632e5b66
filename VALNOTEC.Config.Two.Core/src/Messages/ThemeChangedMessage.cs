using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Carries no data; receivers react to its type and sender alone.
    /// </summary>
    public class ThemeChangedMessage : MvxMessage
    {
        public ThemeChangedMessage(object sender) : base(sender)
        {
        }
    }
}
