using System.Collections.Generic;
using System.Linq;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Extension modules fitted in a device.
    /// </summary>
    public class DeviceModules : List<DeviceModule>
    {
        public DeviceModules()
        {
        }

        public DeviceModules(IEnumerable<DeviceModule> modules) : base(modules ?? Enumerable.Empty<DeviceModule>())
        {
        }

        /// <summary>
        /// True when every module of required is present here; an empty or null requirement is
        /// always met.
        /// </summary>
        public bool ContainsAll(IEnumerable<DeviceModule> required)
        {
            return required == null || required.All(Contains);
        }
    }
}
