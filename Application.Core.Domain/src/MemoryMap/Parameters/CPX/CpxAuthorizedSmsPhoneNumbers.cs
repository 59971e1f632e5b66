/*
 * Wraps the Str32Param text parameter at CpxParamIndexes.AuthorizedSmsPhoneNumbers, which covers
 * more than one element.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxAuthorizedSmsPhoneNumbers : Str32Param
    {
        public CpxAuthorizedSmsPhoneNumbers()
            : base(CpxParamIndexes.AuthorizedSmsPhoneNumbers)
        {
        }

        /// <summary>
        /// The count is kept in CpxParamIndexes next to the index, so a change to it is made there,
        /// not here.
        /// </summary>
        public override int ElementCount => CpxParamIndexes.AuthorizedSmsPhoneNumbersCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
