/*
 * Declares the PrimaryUseIdApn transmitter parameter as a Str64Param; its constructor passes the
 * index on, and nothing else is defined.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterPrimaryUseIdApn : Str64Param
    {
        public TransmitterPrimaryUseIdApn()
            : base(TransmitterParamIndexes.PrimaryUseIdApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
