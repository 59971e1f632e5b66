using System.Windows.Media.Imaging;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Desktop.Messages
{
    /// <summary>
    /// Hands a newly loaded bitmap from the sender to the subscribed views.
    /// </summary>
    public class NewImageMessage: MvxMessage
    {
        public BitmapImage BitmapImage { get; set; }

        public NewImageMessage(object sender, BitmapImage bitmapImage) : base(sender)
        {
            this.BitmapImage = bitmapImage;
        }
    }
}
