using System.Linq;
using Application.Core.DataContext;

namespace Application.Core.Services
{
    /// <summary>
    /// Free partition numbers of the open device; ids are zero-based.
    /// </summary>
    public class PartitionService : IPartitionService
    {
        private readonly IDataContext _context;

        public PartitionService(IDataContext context)
        {
            _context = context;
        }

        public int GetFirstIndex()
        {
            var device = _context.ObservableDevice;
            return FreeNumber.GetFirst(device.Counts.Partitions, i => !device.Partitions.Any(p => p.Id == i));
        }
    }
}
