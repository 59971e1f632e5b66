/*
 * Declares the PrimaryNameApn transmitter parameter as a Str64Param by passing its index to the
 * base constructor; nothing else is added.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterPrimaryNameApn : Str64Param
    {
        public TransmitterPrimaryNameApn()
            : base(TransmitterParamIndexes.PrimaryNameApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
