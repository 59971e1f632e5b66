using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Monitor.MonitorEvents;

namespace Application.Core.Domain.History
{
    /// <summary>
    /// Turns saved history bytes (the raw sectors one after another, in any order) back into
    /// events, oldest page first. With substractOffset the sector numbers given to the events
    /// count from the oldest page read instead of the device's own numbering.
    /// </summary>
    public class HistoryParser
    {
        public const int SupportedVersion = 1;

        private readonly int _version;
        private readonly bool _substractOffset;
        private readonly List<HistoryPage> _pages = new List<HistoryPage>();

        public HistoryParser(int version, bool substractOffset)
        {
            _version = version;
            _substractOffset = substractOffset;
        }

        /// <summary>
        /// Events of all pages fed so far, oldest page first and in page order within a page.
        /// </summary>
        public IEnumerable<MonitorEventBase> HistoryEvents
        {
            get
            {
                var pages = _pages.OrderBy(p => p.SequentialNumber).ToList();
                var offset = _substractOffset && pages.Count > 0 ? pages[0].SequentialNumber : 0;
                foreach (var page in pages)
                {
                    var eventIndex = 0;
                    foreach (var entry in page.HistoryEntries)
                    {
                        foreach (var monitorEvent in MonitorEventBase.FromFrame(entry.EventFrame))
                        {
                            monitorEvent.SectorNumber = page.SequentialNumber - offset;
                            monitorEvent.EventIndex = eventIndex++;
                            yield return monitorEvent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads every complete page of the data. A version this parser does not know is refused;
        /// a page number seen before replaces the earlier page.
        /// </summary>
        public void Feed(byte[] data, int version)
        {
            if (version > SupportedVersion || (_version > SupportedVersion))
                throw new NotSupportedException($"History format version {version} is not supported.");

            var offset = 0;
            while (data != null && offset < data.Length)
            {
                var length = HistoryPage.TryRead(data, offset, out var page);
                if (length == 0)
                    break;

                _pages.RemoveAll(p => p.SequentialNumber == page.SequentialNumber);
                _pages.Add(page);
                offset += length;
            }
        }
    }
} // namespace Application.Core.Domain.History
