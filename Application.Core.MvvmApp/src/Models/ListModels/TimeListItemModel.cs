/*
 * Time of day row. Its Time setter runs the change actions only when the new DateTime differs from
 * the stored one.
 */
namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A time of day entry row; WithSeconds also offers the seconds.
    /// </summary>
    public class TimeListItemModel : ListItemModel
    {
        private System.DateTime _time;
        private bool _withSeconds;

        public System.DateTime Time
        {
            get => _time;
            set
            {
                // DateTime equality compares ticks, so a change in the date part alone also counts
                // as a change.
                var changed = !Equals(_time, value);
                SetProperty(ref _time, value);

                if (changed)
                {
                    RaiseStateChanged();
                }
            }
        }

        public bool WithSeconds
        {
            get => _withSeconds;
            set => SetProperty(ref _withSeconds, value);
        }
    }
}
