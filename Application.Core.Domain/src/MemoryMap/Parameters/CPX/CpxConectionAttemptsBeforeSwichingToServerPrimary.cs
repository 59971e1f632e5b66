/*
 * Binds the double-word parameter at
 * CpxParamIndexes.ConectionAttemptsBeforeSwichingToServerPrimary to a typed wrapper.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxConectionAttemptsBeforeSwichingToServerPrimary : DwordParam
    {
        /// <summary>
        /// The constructor does not assign this constant, and an unwritten value in a Config reads
        /// as zero, so applying 3 is up to the caller.
        /// </summary>
        public const uint Default = 3;

        public CpxConectionAttemptsBeforeSwichingToServerPrimary()
            : base(CpxParamIndexes.ConectionAttemptsBeforeSwichingToServerPrimary)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
