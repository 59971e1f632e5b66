/*
 * Wraps the Str64Param text parameter at CpxParamIndexes.EthernetPrimaryServerAddress, and
 * MemoryMapInfo.Lengths finds it through its parameterless constructor.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetPrimaryServerAddress : Str64Param
    {
        public CpxEthernetPrimaryServerAddress()
            : base(CpxParamIndexes.EthernetPrimaryServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
