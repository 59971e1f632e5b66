/*
 * Answers capacity questions about smart tags of the device held in the data context's
 * ObservableDevice. The count comes from its SmartTags list and the limit from its Counts, and
 * both are read again on each call.
 */
using System.Linq;
using Application.Core.DataContext;

namespace Application.Core.Services
{
    /// <summary>
    /// Counts and free numbers of the open device's smart tags; numbers are zero-based.
    /// </summary>
    public class SmartTagService : ISmartTagService
    {
        private readonly IDataContext _context;

        public SmartTagService(IDataContext context)
        {
            _context = context;
        }

        public bool CanAddSmartTag()
        {
            // True only while the count is strictly below the limit, so a limit of 0 always gives
            // false.
            return GetCurrentCountSmartTags() < GetMaxCountSmartTags();
        }

        public int GetCurrentCountSmartTags()
        {
            return _context.ObservableDevice.SmartTags.Count;
        }

        public int GetMaxCountSmartTags()
        {
            return _context.ObservableDevice.Counts.SmartTags;
        }

        public uint GetFirstIndex()
        {
            var smartTags = _context.ObservableDevice.SmartTags;
            // The predicate is true for a number i that no tag's WirelessDevice.Number equals, and
            // the result is cast to uint.
            return (uint)FreeNumber.GetFirst(GetMaxCountSmartTags(), i => !smartTags.Any(s => s.WirelessDevice.Number == i));
        }
    }
}
