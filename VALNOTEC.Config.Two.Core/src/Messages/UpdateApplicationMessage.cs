using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    public class UpdateApplicationMessage : MvxMessage
    {
        public string FileName { get; set; }
        
        /// <summary>
        /// FileName is stored as given; no null or empty check happens here.
        /// </summary>
        public UpdateApplicationMessage(object sender, string fileName) : base(sender)
        {
            FileName = fileName;
        }
    }
}
