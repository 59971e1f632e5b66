/*
 * Binds the index for the period of cyclic tests sent by SMS to the server to Str16Param storage,
 * adding nothing.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmsPeriodCyclicTestsSendToServer : Str16Param
    {
        public TransmitterSmsPeriodCyclicTestsSendToServer()
            : base(TransmitterParamIndexes.SmsPeriodCyclicTestsSendToServer)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
