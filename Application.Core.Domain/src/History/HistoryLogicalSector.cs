using System.Collections.Generic;
using Application.Core.Domain.Device;

namespace Application.Core.Domain.History
{
    /// <summary>
    /// One sector of a device's event history as read from the device: its raw bytes and the page
    /// they hold. PageData is null when the bytes hold no complete page (an erased or overwritten
    /// sector).
    /// </summary>
    public class HistoryLogicalSector
    {
        public DeviceType Device { get; set; }

        public IEnumerable<byte> RawData { get; set; }

        public HistoryPage PageData { get; set; }

        public HistoryLogicalSector(DeviceType device, byte[] rawData)
        {
            Device = device;
            RawData = rawData;
            HistoryPage.TryRead(rawData, 0, out var page);
            PageData = page;
        }
    }
} // namespace Application.Core.Domain.History
