/*
 * Declares the ServiceCode transmitter parameter as a Str8Param by handing its index to the base
 * constructor, with no further members.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterServiceCode : Str8Param
    {
        public TransmitterServiceCode()
            : base(TransmitterParamIndexes.ServiceCode)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
