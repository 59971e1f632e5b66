using System;
using MvvmCross.ViewModels;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// One selectable day of a timetable, shown by its ShortCut.
    /// </summary>
    public class DayOfWeekModel : MvxNotifyPropertyChanged
    {
        private bool _isSelected;

        public DayOfWeek DayOfWeek { get; set; }

        public string ShortCut { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
