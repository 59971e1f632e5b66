/*
 * Word parameter at the GenerateDialtone index with a public DefaultValue of 1. The constructor
 * does not apply that value itself.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterGenerateDialtone : WordParam
    {
        public const ushort DefaultValue = 1;

        public TransmitterGenerateDialtone()
            : base(TransmitterParamIndexes.GenerateDialtone)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
