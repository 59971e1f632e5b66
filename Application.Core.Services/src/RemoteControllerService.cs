/*
 * Answers capacity questions about remote controllers of the device held in the data context's
 * ObservableDevice. The current count comes from its RemoteControllers list and the limit from its
 * Counts. Each call reads both again, so results follow changes to the device.
 */
using System.Linq;
using Application.Core.DataContext;

namespace Application.Core.Services
{
    /// <summary>
    /// Counts and free numbers of the open device's remote controllers; numbers are zero-based.
    /// </summary>
    public class RemoteControllerService : IRemoteControllerService
    {
        private readonly IDataContext _context;

        public RemoteControllerService(IDataContext context)
        {
            _context = context;
        }

        public bool CanAddRemoteController()
        {
            // True only while the count is strictly below the limit. For example, 4 of 4 gives
            // false, and a limit of 0 always gives false.
            return GetCurrentCountRemotes() < GetMaxCountRemotes();
        }

        public int GetCurrentCountRemotes()
        {
            return _context.ObservableDevice.RemoteControllers.Count;
        }

        public int GetMaxCountRemotes()
        {
            return _context.ObservableDevice.Counts.RemoteControllers;
        }

        public uint GetFirstIndex()
        {
            var remoteControllers = _context.ObservableDevice.RemoteControllers;
            // The predicate passed to FreeNumber.GetFirst is true for a number i that no
            // controller's WirelessDevice.Number equals. The limit is passed as the first
            // argument, and the result is cast to uint.
            return (uint)FreeNumber.GetFirst(GetMaxCountRemotes(), i => !remoteControllers.Any(r => r.WirelessDevice.Number == i));
        }
    }
}
