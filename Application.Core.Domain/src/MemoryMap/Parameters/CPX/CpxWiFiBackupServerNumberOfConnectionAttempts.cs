/*
 * Binds the CPX Wi-Fi backup server connection attempt count index to a DwordParam and publishes a
 * default of 3 attempts.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWiFiBackupServerNumberOfConnectionAttempts : DwordParam
    {
        /// <summary>
        /// Callers must apply this default themselves, because the constructor leaves the value
        /// untouched.
        /// </summary>
        public const uint Default = 3;

        public CpxWiFiBackupServerNumberOfConnectionAttempts()
            : base(CpxParamIndexes.WiFiBackupServerNumberOfConnectionAttempts)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
