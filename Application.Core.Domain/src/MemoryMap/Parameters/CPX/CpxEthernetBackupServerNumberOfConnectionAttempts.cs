/*
 * Binds the double-word parameter at
 * CpxParamIndexes.EthernetBackupServerNumberOfConnectionAttempts to a typed wrapper.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetBackupServerNumberOfConnectionAttempts : DwordParam
    {
        /// <summary>
        /// The constructor does not assign this constant, and an unwritten value in a Config reads
        /// as zero, so callers apply 3 themselves.
        /// </summary>
        public const uint Default = 3;

        public CpxEthernetBackupServerNumberOfConnectionAttempts()
            : base(CpxParamIndexes.EthernetBackupServerNumberOfConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
