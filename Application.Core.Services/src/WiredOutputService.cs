using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Outputs;

namespace Application.Core.Services
{
    /// <summary>
    /// Counts and free numbers of the open device's wired outputs. Output ids are zero-based and
    /// a smart-device output on the same line takes the number too.
    /// </summary>
    public class WiredOutputService : IWiredOutputService
    {
        private readonly IDataContext _context;

        public WiredOutputService(IDataContext context)
        {
            _context = context;
        }

        public int GetCurrentCountWired()
        {
            return _context.ObservableDevice.WiredOutputs.Count;
        }

        public int GetMaxCountWired()
        {
            return _context.ObservableDevice.Counts.WiredOutputs;
        }

        public int GetFirstIndex()
        {
            var device = _context.ObservableDevice;
            return FreeNumber.GetFirst(device.Counts.WiredOutputs, i => !device.WiredOutputs.Any(o => o.Id == i)
                && !device.SmartDevices.OfType<ISmartDeviceOutput>().Any(o => o.LineOut == i));
        }
    }
}
