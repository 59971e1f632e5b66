/*
 * Holds per-partition exit delay values at the PartitionArmingDelayExit Dta index, stored by the
 * inherited DtaParamInPoolUIntData.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// One value per output or partition.
    /// </summary>
    public class TransmitterPartitionArmingDelayExit : DtaParamInPoolUIntData
    {
        public TransmitterPartitionArmingDelayExit()
            : base(TransmitterParamIndexes.PartitionArmingDelayExit)
        {
        }

        /// <summary>
        /// Fixed at 16 values, matching PartitionArmingDelayEntry and PartitionOptions.
        /// </summary>
        protected override int ValueCount => 16;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
