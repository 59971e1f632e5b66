using System.Collections.Generic;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Groups the time and the days of week of a timetable trigger under a single heading.
    /// </summary>
    public class TimetableTriggerViewModel : BaseViewModel
    {
        private GroupListItemModel _timetableGroup;
        private DaysOfWeekListItemModel _daysOfWeekListItem;
        private TimeListItemModel _time;

        public GroupListItemModel TimetableGroup
        {
            get => _timetableGroup;
            set => SetProperty(ref _timetableGroup, value);
        }

        public DaysOfWeekListItemModel DaysOfWeekListItem
        {
            get => _daysOfWeekListItem;
            set => SetProperty(ref _daysOfWeekListItem, value);
        }

        public TimeListItemModel Time
        {
            get => _time;
            set => SetProperty(ref _time, value);
        }

        public TimetableTriggerViewModel()
        {
            _timetableGroup = new GroupListItemModel { Text = Resource.Timetable };

            _daysOfWeekListItem = new DaysOfWeekListItemModel();

            _time = new TimeListItemModel { Text = Resource.Time };

            InitializeGroups();
        }

        private void InitializeGroups()
        {
            // Time comes before the days of week. The group keeps these instances, so replacing
            // Time or DaysOfWeekListItem later does not change its items.
            TimetableGroup.Items = new List<ListItemModel>()
            {
                _time, _daysOfWeekListItem
            };
        }
    }
}
