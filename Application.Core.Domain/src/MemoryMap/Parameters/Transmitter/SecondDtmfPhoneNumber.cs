/*
 * Str32 string parameter at the SecondDtmfPhoneNumber index. It differs from FirstDtmfPhoneNumber
 * only in that index.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class SecondDtmfPhoneNumber : Str32Param
    {
        public SecondDtmfPhoneNumber()
            : base(TransmitterParamIndexes.SecondDtmfPhoneNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
