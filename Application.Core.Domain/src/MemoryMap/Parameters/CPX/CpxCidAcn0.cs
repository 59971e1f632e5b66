/*
 * Binds the word parameter at CpxParamIndexes.CidAcn0 to a typed wrapper, separate from the
 * multi-element CpxCidAcn.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxCidAcn0 : WordParam
    {
        public CpxCidAcn0()
            : base(CpxParamIndexes.CidAcn0)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
