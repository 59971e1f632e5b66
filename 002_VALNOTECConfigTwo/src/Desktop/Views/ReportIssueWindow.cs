using System.Windows;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// The modal window in which an issue is reported. Its XAML is not written yet.
    /// </summary>
    public class ReportIssueWindow : Window
    {
    }
}
