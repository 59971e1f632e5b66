/*
 * Holds the pooled unsigned integer DTA parameter for the transmitter index
 * ActiveOutputByInputAndNetworkAvailable, with its value count fixed at 16.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    /// <summary>
    /// One value per output or partition.
    /// </summary>
    public class TransmitterActiveOutputByInputAndNetworkAvailable : DtaParamInPoolUIntData
    {
        public TransmitterActiveOutputByInputAndNetworkAvailable()
            : base(TransmitterParamIndexes.ActiveOutputByInputAndNetworkAvailable)
        {
        }

        /// <summary>
        /// Set to 16 here, matching the NetworkNotAvailable class.
        /// </summary>
        protected override int ValueCount => 16;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
