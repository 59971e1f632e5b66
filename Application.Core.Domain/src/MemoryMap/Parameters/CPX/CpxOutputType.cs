/*
 * Per-output type array of 32 Byte entries at indexes 388 to 419, ending just before the partition
 * options at 420.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxOutputType : ByteParam
    {
        public CpxOutputType()
            : base(CpxParamIndexes.OutputType)
        {
        }

        public override int ElementCount => CpxParamIndexes.OutputTypeCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
