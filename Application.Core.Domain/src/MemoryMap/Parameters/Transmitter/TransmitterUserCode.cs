/*
 * Binds the transmitter user code index to Str8Param storage, adding no behaviour to the inherited
 * value handling.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterUserCode : Str8Param
    {
        public TransmitterUserCode()
            : base(TransmitterParamIndexes.UserCode)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
