/*
 * Binds the CPX SMS phone number index to a Str32Param that has several elements.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSmsPhoneNumber : Str32Param
    {
        public CpxSmsPhoneNumber()
            : base(CpxParamIndexes.SmsPhoneNumber)
        {
        }

        /// <summary>
        /// The count comes from CpxParamIndexes.SmsPhoneNumberCount instead of the Str32Param
        /// default, with one string per element.
        /// </summary>
        public override int ElementCount => CpxParamIndexes.SmsPhoneNumberCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
