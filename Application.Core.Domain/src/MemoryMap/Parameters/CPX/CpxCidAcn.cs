/*
 * Wraps the word parameter at CpxParamIndexes.CidAcn, which covers several elements; CpxCidAcn0
 * has its own index.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxCidAcn : WordParam
    {
        public CpxCidAcn()
            : base(CpxParamIndexes.CidAcn)
        {
        }

        /// <summary>
        /// The count is kept in CpxParamIndexes next to the index, so it is changed there.
        /// </summary>
        public override int ElementCount => CpxParamIndexes.CidAcnCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
