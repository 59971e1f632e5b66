/*
 * Single Str8 parameter at index 6, directly after the installer code at 5.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxServiceCode : Str8Param
    {
        public CpxServiceCode()
            : base(CpxParamIndexes.ServiceCode)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
