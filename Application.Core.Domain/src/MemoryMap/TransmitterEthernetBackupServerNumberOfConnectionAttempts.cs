/*
 * DwordParam bound to TransmitterParamIndexes.EthernetBackupServerNumberOfConnectionAttempts.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterEthernetBackupServerNumberOfConnectionAttempts : DwordParam
    {
        /// <summary>
        /// The constructor does not apply Default; Value starts at 0 until a caller assigns this
        /// constant.
        /// </summary>
        public const uint Default = 3;

        public TransmitterEthernetBackupServerNumberOfConnectionAttempts()
            : base(TransmitterParamIndexes.EthernetBackupServerNumberOfConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
