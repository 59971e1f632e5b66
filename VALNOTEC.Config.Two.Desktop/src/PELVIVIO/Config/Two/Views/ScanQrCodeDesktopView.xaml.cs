namespace PELVIVIO.Config.Two.Views
{
    #region Usings

    using System.Collections.Generic;

    using VALNOTEC.Config.Two.Core.Attributes;
    using VALNOTEC.Config.Two.Desktop.Messages;

    using MvvmCross;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.Platforms.Wpf.Views;

    using Application.Core.Resources;

    #endregion

    /// <summary>
    /// Interaction logic for ScanQrCodeDesktopView.xaml
    /// </summary>
    [Dialog]
    public partial class ScanQrCodeDesktopView : MvxWpfView
    {
        /// <summary>
        /// The subscription tokens.
        /// </summary>
        private readonly ICollection<MvxSubscriptionToken> _subscriptionTokens;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanQrCodeDesktopView"/> class.
        /// </summary>
        public ScanQrCodeDesktopView()
        {
            // The content must exist before frames arrive, because SwapImage writes to the
            // videoFrame element.
            this.InitializeComponent();
            var mvxMessenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // The tokens are kept so Dispose can end each subscription. A strong reference keeps
            // the handler alive regardless of who else holds this view.
            this._subscriptionTokens = new List<MvxSubscriptionToken>
                                           {
                                               mvxMessenger.SubscribeOnMainThread<NewImageMessage>(this.SwapImage, MvxReference.Strong)
                                           };
        }

        /// <summary>
        /// Swap Image
        /// </summary>
        /// <param name="message">Item changed message</param>
        private void SwapImage(NewImageMessage message)
        {
            // Messages arrive on the main thread, so the image source can be set directly.
            this.videoFrame.Source = message.BitmapImage;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            foreach (var token in this._subscriptionTokens)
            {
                token.Dispose();
            }
        }
    }
}
