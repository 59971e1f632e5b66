/*
 * Wraps the parameter at CpxParamIndexes.EthernetPhotoServerPort as a Str8Param, so the port is
 * held as text.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetPhotoServerPort : Str8Param
    {
        public CpxEthernetPhotoServerPort()
            : base(CpxParamIndexes.EthernetPhotoServerPort)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
