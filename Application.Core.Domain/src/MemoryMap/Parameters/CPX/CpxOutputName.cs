/*
 * Per-output name array of 32 Str32 entries at indexes 146 to 177, followed directly by the
 * partition names at 178.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxOutputName : Str32Param
    {
        public CpxOutputName()
            : base(CpxParamIndexes.OutputName)
        {
        }

        public override int ElementCount => CpxParamIndexes.OutputNameCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
