/*
 * Binds the index for the period of events sent by SMS to the user to Str16Param storage,
 * unchanged.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmsPeriodEventsSentToUser : Str16Param
    {
        public TransmitterSmsPeriodEventsSentToUser()
            : base(TransmitterParamIndexes.SmsPeriodEventsSentToUser)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
