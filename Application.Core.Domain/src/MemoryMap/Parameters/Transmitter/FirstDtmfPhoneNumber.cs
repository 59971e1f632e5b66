/*
 * Str32 string parameter at the FirstDtmfPhoneNumber index, with all storage inherited from
 * Str32Param.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class FirstDtmfPhoneNumber : Str32Param
    {
        public FirstDtmfPhoneNumber()
            : base(TransmitterParamIndexes.FirstDtmfPhoneNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
