// Namespace imported by the code; its enums stand in Application.Core.Domain.MonitoringEvent.
namespace Application.Core.Services.EventsMonitoringService.Utils.RestrictionCheckers.Enums
{
}
