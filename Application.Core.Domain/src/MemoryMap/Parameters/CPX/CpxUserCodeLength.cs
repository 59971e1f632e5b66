/*
 * Binds the CPX user code length index to a ByteParam, so the length is stored as a single byte
 * value.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxUserCodeLength : ByteParam
    {
        public CpxUserCodeLength()
            : base(CpxParamIndexes.UserCodeLength)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
