using System.Threading;
using Application.Core.Domain.Device;
using Application.Core.Domain.History;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// The event history, read sector by sector from the newest page back.
    /// </summary>
    public partial class SnapService
    {
        private const int PauseInterval = 100;

        /// <summary>
        /// Each sector holds one HistoryPage in its stored form and goes to the input model as it
        /// arrives. The read ends after the oldest sector, or when the receiver refuses a sector
        /// (the pages no longer follow each other). While the input model is paused no sector is
        /// asked for.
        /// </summary>
        public void ReadHistoryPages(string code, DeviceType deviceType, ReadHistoryInputModel inputModel)
        {
            var info = Exchange(new SnapPacket_HI { Code = code });
            inputModel.OnHistoryInfoReceived?.Invoke(new HistoryInfo { SectorsCount = info.SectorsCount });

            for (var index = 0; index < info.SectorsCount; index++)
            {
                while (inputModel.IsPaused)
                {
                    _token.ThrowIfCancellationRequested();
                    Thread.Sleep(PauseInterval);
                }

                var data = ReadMemory(SnapMemoryArea.History, index, code) ?? new byte[0];
                if (!inputModel.OnHistorySectorReceived(new HistoryLogicalSector(deviceType, data)))
                {
                    break;
                }
            }
        }
    }
}
