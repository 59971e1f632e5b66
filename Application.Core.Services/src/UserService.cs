/*
 * Finds the lowest user number that no user of the open device has yet, reading ObservableDevice
 * from the shared data context.
 */
using System;
using System.Linq;
using Application.Core.DataContext;

namespace Application.Core.Services
{
    /// <summary>
    /// Free user numbers of the open device; ids are zero-based.
    /// </summary>
    public class UserService : IUserService
    {
        private readonly IDataContext _context;
        private readonly ICrcService _crcService;
        private readonly ICryptographyService _cryptographyService;

        public UserService(IDataContext context, ICrcService crcService, ICryptographyService cryptographyService)
        {
            _context = context;
            _crcService = crcService;
            _cryptographyService = cryptographyService;
        }

        public byte GetFirstIndex()
        {
            var device = _context.ObservableDevice;
            // The limit is capped at 256, so a device whose Counts.Users is 300 still offers only
            // candidates 0 through 255, which the byte cast can hold.
            return (byte)FreeNumber.GetFirst(Math.Min(device.Counts.Users, byte.MaxValue + 1), i => !device.Users.Any(u => u.Id == i));
        }
    }
}
