/*
 * Array of 16 Str32 entries at indexes 211 to 226, between the forward recipients and the SMS
 * phone numbers at 227.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsForwardSender : Str32Param
    {
        public CpxSmsForwardSender()
            : base(CpxParamIndexes.SmsForwardSender)
        {
        }

        public override int ElementCount => CpxParamIndexes.SmsForwardSenderCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
