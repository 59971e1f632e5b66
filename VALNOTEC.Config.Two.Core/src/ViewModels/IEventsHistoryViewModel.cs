namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// The events history page, implemented by EventsHistoryViewModelBase and registered by the platform.
    /// </summary>
    public interface IEventsHistoryViewModel
    {
    }
}
