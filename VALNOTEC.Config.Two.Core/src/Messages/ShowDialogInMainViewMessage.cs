using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    public class ShowDialogInMainViewMessage : MvxMessage
    {
        public string Header { get; set; }
        public string Text { get; set; }
        public bool IsAlert { get; set; }
        
        /// <summary>
        /// This form leaves IsAlert false, so the dialog is not marked as an alert.
        /// </summary>
        public ShowDialogInMainViewMessage(object sender, string header, string text) : base(sender)
        {
            Header = header;
            Text = text;
        }
        
        /// <summary>
        /// Use this form to mark the dialog as an alert explicitly.
        /// </summary>
        public ShowDialogInMainViewMessage(object sender, string header, string text, bool isAlert) : base(sender)
        {
            Header = header;
            Text = text;
            IsAlert = isAlert;
        }
    }
}
