using Application.Core.Services;
using Application.Core.Utils;
using Application.Core.Desktop.Utils;
using VALNOTEC.Config.Two.Desktop.Views;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using NLog;
using System;

namespace VALNOTEC.Config.Two.Desktop.Services;
public class ApplicationDesktopService : IApplicationService
{
    #region Methods

    public string GetVerion()
    {
        var version = Assembly.GetEntryAssembly().GetName().Version;
        return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
    }

    public string GetBuildDate()
    {
        var date = DateTime.ParseExact("01.01.2000", "dd.MM.yyyy", CultureInfo.InvariantCulture).ToLongDateString();
        return date;
    }

    public string GetApplicationName()
    {
        var name = Assembly.GetEntryAssembly().GetName().Name;
        return name;
    }

    public string GetBaseDirectory()
    {
        return AppDomain.CurrentDomain.BaseDirectory;
    }

    /// <summary>
    /// Blocks until the dispatcher has processed all queued work above ApplicationIdle priority,
    /// letting pending layout and rendering run.
    /// </summary>
    public void DoEvents()
    {
        System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(delegate
        {
        }));
    }

    public void ShowReportWindow()
    {
        // ShowDialog may throw InvalidOperationException when called right after
        // the application started shutting down, so it is retried a few times.

        const int retryCount = 10;

        ReportIssueWindow reportIssueWindow = null;
        for (var i = 0; i < retryCount; i++)
        {
            try
            {
                // A new window is created on every attempt, because a window whose ShowDialog
                // failed is closed before the next try.
                reportIssueWindow = new ReportIssueWindow();
                reportIssueWindow.ShowDialog();
                break;
            }
            catch (InvalidOperationException) when (i < retryCount - 1)
            {
                reportIssueWindow?.Close();
            }
        }
    }
    #endregion Methods

}
