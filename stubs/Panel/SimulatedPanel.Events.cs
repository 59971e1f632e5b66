// Stands in for the device: what happens on a simulated panel. Each event is an event record
// (length byte, time, class, type, number, data kind, data; MonitorEventBase's frame) that the
// panel sends on its information port and keeps in its history, a page per history sector in
// HistoryPage's stored form, read newest first (HI, MR History).
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.History;
using Application.Core.Domain.Monitor;
using Application.Core.Domain.Monitor.MonitorEvents;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Utils;

namespace Panel
{
    public partial class SimulatedPanel
    {
        private const int EntriesPerPage = 4;

        private readonly List<HistoryPage> _history = new List<HistoryPage>();
        private TimeSpan _clockOffset;

        /// <summary>
        /// The panel's clock (set by ST).
        /// </summary>
        public DateTime Now => DateTime.Now + _clockOffset;

        private bool IsControlPanel => _modelDevice is Application.Core.Domain.Device.CpxDevice.ICpxDevice;

        /// <summary>
        /// Something happens on the panel: it is recorded in the history and reported on the
        /// information port.
        /// </summary>
        public void Report(MonitorEventClass eventClass, byte type, byte number, EventDataType dataType = EventDataType.None, byte[] data = null)
        {
            lock (Lock)
            {
                data = data ?? new byte[0];
                var seconds = (uint)Math.Max(0, (Now - MonitorEventBase.TimeBase).TotalSeconds);
                var record = new[] { (byte)(MonitorEventBase.FrameHeaderLength + data.Length) }
                    .Concat(BitConverter.GetBytes(seconds))
                    .Concat(new[] { (byte)(sbyte)eventClass, type, number, (byte)dataType })
                    .Concat(data)
                    .ToArray();

                if (_history.Count == 0 || _history.Last().HistoryEntries.Count == EntriesPerPage)
                {
                    _history.Add(new HistoryPage { SequentialNumber = _history.Count + 1 });
                }

                var size = (ushort)record.Length;
                _history.Last().HistoryEntries.Add(new HistoryEntry
                {
                    DataSize = size,
                    EventFrame = record,
                    Crc = _crcService.GetCrc32(Converters.ToBytes(size).Concat(record), 0, -1)
                });
                InformationPort.Send(record);
            }
        }

        /// <summary>
        /// An event of the panel itself, numbered as its family's events list names it.
        /// </summary>
        private void Report(PanelEvent panelEvent)
        {
            var (type, number) = IsControlPanel ? ControlPanelEvents[panelEvent] : TransmitterEvents[panelEvent];
            Report(MonitorEventClass.Event, type, number);
        }

        private static readonly Dictionary<PanelEvent, (byte, byte)> ControlPanelEvents = new Dictionary<PanelEvent, (byte, byte)>
        {
            { PanelEvent.Startup, (1, 0) }, { PanelEvent.TimeUpdate, (1, 1) }, { PanelEvent.ConfigurationChanged, (1, 4) },
            { PanelEvent.FirmwareChanged, (1, 0) }, { PanelEvent.ServiceBegin, (69, 0) }, { PanelEvent.ServiceEnd, (70, 0) }
        };

        private static readonly Dictionary<PanelEvent, (byte, byte)> TransmitterEvents = new Dictionary<PanelEvent, (byte, byte)>
        {
            { PanelEvent.Startup, (1, 0) }, { PanelEvent.TimeUpdate, (1, 1) }, { PanelEvent.ConfigurationChanged, (1, 4) },
            { PanelEvent.FirmwareChanged, (1, 17) }, { PanelEvent.ServiceBegin, (4, 0) }, { PanelEvent.ServiceEnd, (5, 0) }
        };

        private void SetClock(DateTime time)
        {
            _clockOffset = time - DateTime.Now;
            Report(PanelEvent.TimeUpdate);
        }

        /// <summary>
        /// History sector index 0 is the newest page.
        /// </summary>
        private byte[] GetHistorySector(int index)
        {
            if (index < 0 || index >= _history.Count)
            {
                return null;
            }

            var page = _history[_history.Count - 1 - index];
            var data = new List<byte>();
            data.AddRange(BitConverter.GetBytes(page.SequentialNumber));
            data.AddRange(BitConverter.GetBytes((ushort)page.HistoryEntries.Count));
            foreach (var entry in page.HistoryEntries)
            {
                data.AddRange(Converters.ToBytes(entry.DataSize));
                data.AddRange(entry.EventFrame);
                data.AddRange(BitConverter.GetBytes(entry.Crc));
            }

            return data.ToArray();
        }

        private void ReadHistoryInfo(SnapPacket_HI hi)
        {
            CheckAreaCode(hi.Code);
            hi.SectorsCount = _history.Count;
        }

        private enum PanelEvent
        {
            Startup,
            TimeUpdate,
            ConfigurationChanged,
            FirmwareChanged,
            ServiceBegin,
            ServiceEnd
        }
    }
}
