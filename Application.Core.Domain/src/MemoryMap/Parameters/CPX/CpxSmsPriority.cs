/*
 * Binds the CPX SMS priority index to a single ByteParam and leaves the meaning of the value to
 * callers.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsPriority : ByteParam
    {
        public CpxSmsPriority()
            : base(CpxParamIndexes.SmsPriority)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
