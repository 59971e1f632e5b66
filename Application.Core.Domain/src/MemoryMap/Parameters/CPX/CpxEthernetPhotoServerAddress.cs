/*
 * Wraps the Str64Param text parameter at CpxParamIndexes.EthernetPhotoServerAddress; a Config that
 * never stored it reads it as empty.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetPhotoServerAddress : Str64Param
    {
        public CpxEthernetPhotoServerAddress()
            : base(CpxParamIndexes.EthernetPhotoServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
