/*
 * Single Str8 parameter at index 5; unlike the per-input parameters it sets no Group.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxInstallerCode : Str8Param
    {
        public CpxInstallerCode()
            : base(CpxParamIndexes.InstallerCode)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
