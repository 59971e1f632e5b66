/*
 * Array of 16 Str32 entries at indexes 195 to 210; the 16 forward senders follow at 211.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsForwardRecipient : Str32Param
    {
        public CpxSmsForwardRecipient()
            : base(CpxParamIndexes.SmsForwardRecipient)
        {
        }

        public override int ElementCount => CpxParamIndexes.SmsForwardRecipientCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
