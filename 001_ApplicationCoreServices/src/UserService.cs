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
            for (var i = 0; i < device.Counts.Users && i <= byte.MaxValue; i++)
            {
                if (!device.Users.Any(u => u.Id == i))
                {
                    return (byte)i;
                }
            }

            throw new MissingFieldException();
        }
    }
}
