using System;
using System.Collections.Generic;
using System.Windows;
using MvvmCross;
using VALNOTEC.Config.Two.Desktop.ViewModels.OthersViewModels.InfoViewModels;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// Reports a critical error: the report's view model is in critical-error mode and closing it
    /// closes this window.
    /// </summary>
    public partial class ReportIssueWindow : Window
    {
        public ReportIssueWindow()
        {
            InitializeComponent();
            var viewModel = Mvx.IoCProvider.IoCConstruct<ReportIssueDesktopViewModel>(new Dictionary<string, object>
            {
                { "isReportError", true },
                { "closeAction", (Action)Close }
            });
            viewModel.Prepare(null);
            ReportIssueView.ViewModel = viewModel;
        }
    }
}
