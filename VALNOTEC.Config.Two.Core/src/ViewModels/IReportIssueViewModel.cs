namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// The report-an-issue dialog, implemented by ReportIssueViewModel and registered by the platform.
    /// </summary>
    public interface IReportIssueViewModel
    {
    }
}
