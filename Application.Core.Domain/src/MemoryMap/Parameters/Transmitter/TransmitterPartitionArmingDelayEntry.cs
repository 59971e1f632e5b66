/*
 * Holds per-partition entry delay values at the PartitionArmingDelayEntry Dta index, stored by the
 * inherited DtaParamInPoolUIntData.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// One value per output or partition.
    /// </summary>
    public class TransmitterPartitionArmingDelayEntry : DtaParamInPoolUIntData
    {
        public TransmitterPartitionArmingDelayEntry()
            : base(TransmitterParamIndexes.PartitionArmingDelayEntry)
        {
        }

        /// <summary>
        /// Fixed at 16 values, matching PartitionArmingDelayExit and PartitionOptions.
        /// </summary>
        protected override int ValueCount => 16;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
