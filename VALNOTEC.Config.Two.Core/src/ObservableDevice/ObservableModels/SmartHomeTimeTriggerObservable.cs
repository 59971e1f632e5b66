using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Utils;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class SmartHomeTimeTriggerObservable : MvxNotifyPropertyChanged
    {
        private ICollection<JallanorDayOfWeek> _daysOfWeek;
        private DateTime _time;

        public ICollection<JallanorDayOfWeek> DaysOfWeek
        {
            get => _daysOfWeek;
            set => SetProperty(ref _daysOfWeek, value);
        }

        public DateTime Time
        {
            get => _time;
            set => SetProperty(ref _time, value);
        }

        /// <summary>
        /// Day names joined with single spaces, using each enum's description. DaysOfWeek must be
        /// set before this is read.
        /// </summary>
        public string DaysText => string.Join(" ", DaysOfWeek.Select(d => Functions.EnumDescriptionToString(d)));

        /// <summary>
        /// 24-hour clock without date, e.g. 2:05 PM shows as "14:05".
        /// </summary>
        public string TimeText => Time.ToString("HH:mm");
    }
}
