/*
 * Binds the index for the SMS command answers period to Str16Param storage, with no behaviour of
 * its own.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmsPeriodCommandAnswers : Str16Param
    {
        public TransmitterSmsPeriodCommandAnswers()
            : base(TransmitterParamIndexes.SmsPeriodCommandAnswers)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
