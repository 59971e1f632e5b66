/*
 * Wraps the parameter at CpxParamIndexes.EthernetPrimaryServerPortNumber as a Str8Param, so the
 * port is held as text, not as a number.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetPrimaryServerPortNumber : Str8Param
    {
        public CpxEthernetPrimaryServerPortNumber()
            : base(CpxParamIndexes.EthernetPrimaryServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
