/*
 * Applies the four modifier flags to the single Byte at index 501; the test variant uses 502.
 */
namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSendWithEveryEventModifiers : CpxSendWithEveryModifiers
    {
        public CpxSendWithEveryEventModifiers()
            : base(CpxParamIndexes.SendWithEveryEventModifiers)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
