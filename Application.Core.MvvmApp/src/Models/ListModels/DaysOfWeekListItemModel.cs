/*
 * Builds one row per day in the order of WeekOrder, so DaysOfWeek always holds seven rows, Monday
 * first. SelectDaysOfWeek then sets each row's IsSelected from the given collection, converting
 * the row's day back to JallanorDayOfWeek for the lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.MvvmApp.Utils;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A row choosing the days of the week, Monday first, none selected at first.
    /// </summary>
    public class DaysOfWeekListItemModel : ListItemModel
    {
        /// <summary>
        /// The order of this array fixes the order of the rows in DaysOfWeek.
        /// </summary>
        private static readonly JallanorDayOfWeek[] WeekOrder =
        {
            JallanorDayOfWeek.Monday,
            JallanorDayOfWeek.Tuesday,
            JallanorDayOfWeek.Wednesday,
            JallanorDayOfWeek.Thursday,
            JallanorDayOfWeek.Friday,
            JallanorDayOfWeek.Saturday,
            JallanorDayOfWeek.Sunday
        };

        public List<DayOfWeekModel> DaysOfWeek { get; }

        public DaysOfWeekListItemModel()
        {
            DaysOfWeek = WeekOrder.Select(day => day.ToItemModel(false)).ToList();
        }

        /// <summary>
        /// Selects exactly the given days.
        /// </summary>
        public void SelectDaysOfWeek(ICollection<JallanorDayOfWeek> daysOfWeek)
        {
            foreach (var day in DaysOfWeek)
            {
                // Each row is set, not only the chosen ones, so the call replaces the old
                // selection; a null collection clears every day.
                day.IsSelected = daysOfWeek != null && daysOfWeek.Contains(day.DayOfWeek.ToJallanorDayOfWeek());
            }
        }
    }
}
