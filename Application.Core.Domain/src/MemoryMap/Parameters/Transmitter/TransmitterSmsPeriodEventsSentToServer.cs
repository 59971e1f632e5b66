/*
 * Binds the index for the period of events sent by SMS to the server to Str16Param storage,
 * unchanged.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmsPeriodEventsSentToServer : Str16Param
    {
        public TransmitterSmsPeriodEventsSentToServer()
            : base(TransmitterParamIndexes.SmsPeriodEventsSentToServer)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
