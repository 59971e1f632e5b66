using System;
using System.Globalization;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Events.Types;

namespace Application.Core.MvvmApp.Utils
{
    public static class StaticConverters
    {
        /// <summary>
        /// DayOfWeek has seven named values, so the Monday fallback is reached only by out-of-range
        /// casts.
        /// </summary>
        public static JallanorDayOfWeek ToJallanorDayOfWeek(this DayOfWeek dayOfWeek)
        {
            return dayOfWeek switch
            {
                DayOfWeek.Monday => JallanorDayOfWeek.Monday,
                DayOfWeek.Tuesday => JallanorDayOfWeek.Tuesday,
                DayOfWeek.Wednesday => JallanorDayOfWeek.Wednesday,
                DayOfWeek.Thursday => JallanorDayOfWeek.Thursday,
                DayOfWeek.Friday => JallanorDayOfWeek.Friday,
                DayOfWeek.Saturday => JallanorDayOfWeek.Saturday,
                DayOfWeek.Sunday => JallanorDayOfWeek.Sunday,
                _ => JallanorDayOfWeek.Monday
            };
        }

        /// <summary>
        /// Days converted without a flag come out selected.
        /// </summary>
        public static DayOfWeekModel ToItemModel(this JallanorDayOfWeek dayOfWeek)
        {
            return ToItemModel(dayOfWeek, true);
        }

        /// <summary>
        /// An unknown value yields an empty model whose DayOfWeek is the default, Sunday, and which
        /// has no shortcut.
        /// </summary>
        public static DayOfWeekModel ToItemModel(this JallanorDayOfWeek dayOfWeek, bool selected)
        {
            return dayOfWeek switch
            {
                JallanorDayOfWeek.Monday => new DayOfWeekModel
                    {DayOfWeek = DayOfWeek.Monday, ShortCut = Resource.MondayShortcut, IsSelected = selected},
                JallanorDayOfWeek.Tuesday => new DayOfWeekModel
                    {DayOfWeek = DayOfWeek.Tuesday, ShortCut = Resource.TuesdayShortcut, IsSelected = selected},
                JallanorDayOfWeek.Wednesday => new DayOfWeekModel
                    {DayOfWeek = DayOfWeek.Wednesday, ShortCut = Resource.WednesdayShortcut, IsSelected = selected},
                JallanorDayOfWeek.Thursday => new DayOfWeekModel
                    {DayOfWeek = DayOfWeek.Thursday, ShortCut = Resource.ThursdayShortcut, IsSelected = selected},
                JallanorDayOfWeek.Friday => new DayOfWeekModel
                    {DayOfWeek = DayOfWeek.Friday, ShortCut = Resource.FridayShortcut, IsSelected = selected},
                JallanorDayOfWeek.Saturday => new DayOfWeekModel
                    {DayOfWeek = DayOfWeek.Saturday, ShortCut = Resource.SaturdayShortcut, IsSelected = selected},
                JallanorDayOfWeek.Sunday => new DayOfWeekModel
                    {DayOfWeek = DayOfWeek.Sunday, ShortCut = Resource.SundayShortcut, IsSelected = selected},
                _ => new DayOfWeekModel()
            };
        }

        /// <summary>
        /// Defaults to one decimal.
        /// </summary>
        public static string AsFloatingPoint(this double value)
        {
            return AsFloatingPoint(value, 1);
        }
        
        public static string AsFloatingPoint(this double value, uint decimals)
        {
            // en-US fixes "." as the separator whatever the user culture. "F" rounds and adds no
            // grouping, so 1234.567 with 2 decimals gives "1234.57".
            return value.ToString($"F{decimals}", new CultureInfo("en-US"));
        }
    }
}
