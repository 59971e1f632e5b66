/*
 * Same four modifier flags as the event variant, stored in the single Byte at index 502.
 */
namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxSendWithEveryTestModifiers : CpxSendWithEveryModifiers
    {
        public CpxSendWithEveryTestModifiers()
            : base(CpxParamIndexes.SendWithEveryTestModifiers)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
