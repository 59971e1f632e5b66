/*
 * Holds partition option values at the PartitionOptions Dta index, stored through the inherited
 * DtaParamInPoolUIntData.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    /// <summary>
    /// One value per output or partition.
    /// </summary>
    public class TransmitterPartitionOptions : DtaParamInPoolUIntData
    {
        public TransmitterPartitionOptions()
            : base(TransmitterParamIndexes.PartitionOptions)
        {
        }

        /// <summary>
        /// Fixed at 16 values, matching OutputsReactionTime and the partition arming delay
        /// parameters.
        /// </summary>
        protected override int ValueCount => 16;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
