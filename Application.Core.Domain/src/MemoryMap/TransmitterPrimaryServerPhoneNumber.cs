/*
 * Binds the PrimaryServerPhoneNumber transmitter index to Str32Param; the lone constructor
 * supplies the index, and the base handles the value.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterPrimaryServerPhoneNumber : Str32Param
    {
        public TransmitterPrimaryServerPhoneNumber()
            : base(TransmitterParamIndexes.PrimaryServerPhoneNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
