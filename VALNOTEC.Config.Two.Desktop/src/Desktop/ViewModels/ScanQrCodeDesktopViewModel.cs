using Application.Core.MvvmApp.ViewModels;

namespace VALNOTEC.Config.Two.Desktop.ViewModels
{
    /// <summary>
    /// The view that shows the camera while a QR code is scanned. It closes with the code's text,
    /// or with none when it is closed before a code is read.
    /// </summary>
    public class ScanQrCodeDesktopViewModel : BaseDialogViewModel<object, string>
    {
        public override void Prepare(object parameter)
        {
        }
    }
}
