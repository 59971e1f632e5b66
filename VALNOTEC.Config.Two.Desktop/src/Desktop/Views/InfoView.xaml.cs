using System.Diagnostics;
using MvvmCross.Platforms.Wpf.Views;
using VALNOTEC.Config.Two.Core.Attributes;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    [Dialog]
    public partial class InfoView : MvxWpfView
    {
        public InfoView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link through the shell's default handler.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void Hyperlink_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // Space activates the link the same way a click does.
                Hyperlink_RequestNavigate(sender, new RequestNavigateEventArgs(VALNOTEC_Hyperlink.NavigateUri, ""));
            }
        }
    }
}
