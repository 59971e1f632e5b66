/*
 * Binds the CPX Wi-Fi priority index to a single ByteParam and leaves the meaning of the value to
 * callers.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWifiPriority : ByteParam
    {
        public CpxWifiPriority()
            : base(CpxParamIndexes.WifiPriority)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
