using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmsAuthorizedNumbers : DtaParamInPoolStrData
    {
        public TransmitterSmsAuthorizedNumbers()
            : base(TransmitterParamIndexes.SmsAuthorizedNumbers)
        {
        }

        /// <summary>
        /// Stored as the only entry when SMS commands are accepted from no number.
        /// </summary>
        public static string DoNotAcceptValue => "-";
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
