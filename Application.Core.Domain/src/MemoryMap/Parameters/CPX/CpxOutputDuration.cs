/*
 * Per-output duration array of 32 Dword entries at indexes 404 to 435, sharing the 32-element
 * output layout with OutputOptions.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxOutputDuration : DwordParam
    {
        public CpxOutputDuration()
            : base(CpxParamIndexes.OutputDuration)
        {
        }

        public override int ElementCount => CpxParamIndexes.OutputDurationCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
