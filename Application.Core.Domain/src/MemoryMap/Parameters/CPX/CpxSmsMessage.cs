/*
 * Ties the SMS message index from CpxParamIndexes to the Str128Param string layout, as a parameter
 * with several elements.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsMessage : Str128Param
    {
        public CpxSmsMessage()
            : base(CpxParamIndexes.SmsMessage)
        {
        }

        /// <summary>
        /// The element count comes from CpxParamIndexes.SmsMessageCount rather than from the
        /// Str128Param base.
        /// </summary>
        public override int ElementCount => CpxParamIndexes.SmsMessageCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
