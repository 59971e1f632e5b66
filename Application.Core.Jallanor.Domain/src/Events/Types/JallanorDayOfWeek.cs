/*
 * Days a time event can run on, with the week starting on Monday.
 */
namespace Application.Core.Jallanor.Domain.Events.Types
{
    public enum JallanorDayOfWeek
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }
}
