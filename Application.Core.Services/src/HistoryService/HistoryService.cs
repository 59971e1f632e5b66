using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.History;
using Application.Core.Domain.Monitor.MonitorEvents;
using Application.Core.Exceptions;
using Application.Core.Services.MonitorState;
using Application.Core.Utils;

namespace Application.Core.Services.HistoryService
{
   public class HistoryService : IHistoryService
    {
        private readonly IMonitorState _monitorState;
        private readonly ICrcService _crcService;
        public IDevice CurrentHistoryDevice { get; set; }

        public HistoryService(IMonitorState monitorState, ICrcService crcService)
        {
            _monitorState = monitorState;
            _crcService = crcService;
        }

        public ICollection<MonitorEventBase> ProcessHistoryPage(HistoryLogicalSector historyLogicalPage)
        {
            _monitorState.UpdateDeviceInfo(CurrentHistoryDevice);
            var resultingHistoryEvents = new List<MonitorEventBase>();
            var sectorNumber = historyLogicalPage.PageData.SequentialNumber;
            // Counts across all entries of the page and is not reset per entry. For example,
            // entries yielding 2 and 3 events get indexes 0, 1 and then 2, 3, 4.
            var eventIndex = 0;

            foreach (var historyEntry in historyLogicalPage.PageData.HistoryEntries)
            {
                var eventsList = _monitorState.GetMonitorEventsFromData(historyEntry.EventFrame);
                foreach (var monitorEvent in eventsList)
                {
                    monitorEvent.SectorNumber = sectorNumber;
                    monitorEvent.EventIndex = eventIndex;
                    resultingHistoryEvents.Add(monitorEvent);
                    eventIndex++;
                }
            }

            return resultingHistoryEvents;
        }

        public void CheckPageCrc(HistoryLogicalSector historyLogicalPage)
        {
            // A page without data is treated as overwritten, before any entry is checked.
            if (historyLogicalPage.PageData == null)
                throw new HistoryOverridenException();
            foreach (var historyEntry in historyLogicalPage.PageData.HistoryEntries)
            {
                // The CRC covers the size bytes followed by the event frame, so reordering them
                // changes the result.
                var historyCrcData = Converters.ToBytes(historyEntry.DataSize).Concat(historyEntry.EventFrame);
                var resultingCrc = _crcService.GetCrc32(historyCrcData, 0, -1);

                // The first mismatch rejects the whole page.
                if (resultingCrc != historyEntry.Crc)
                    throw new WrongCrcException();
            }
        }

    }
}
