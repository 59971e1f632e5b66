using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Desktop.Messages
{
    /// <summary>
    /// Сообщение о закрытии всех диалоговых окон
    /// </summary>
    public class CloseAllDialogsMessage : MvxMessage
    {
        public CloseAllDialogsMessage(object sender) : base(sender)
        {
        }
    }
}
