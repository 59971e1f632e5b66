using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.History;
using Application.Core.Domain.Monitor.MonitorEvents;

namespace Application.Core.Services
{
    /// <summary>
    /// Turns pages of the device's event history into events.
    /// </summary>
    public interface IHistoryService
    {
        IDevice CurrentHistoryDevice { get; set; }
        ICollection<MonitorEventBase> ProcessHistoryPage(HistoryLogicalSector historyLogicalPage);
        void CheckPageCrc(HistoryLogicalSector historyLogicalPage);
    }
}
