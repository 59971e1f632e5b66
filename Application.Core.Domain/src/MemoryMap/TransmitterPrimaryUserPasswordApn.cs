/*
 * Binds the PrimaryUserPasswordApn transmitter index to Str64Param; the lone constructor supplies
 * the index, and the base handles the value.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterPrimaryUserPasswordApn : Str64Param
    {
        public TransmitterPrimaryUserPasswordApn()
            : base(TransmitterParamIndexes.PrimaryUserPasswordApn)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
