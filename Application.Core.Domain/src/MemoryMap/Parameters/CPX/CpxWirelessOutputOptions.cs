/*
 * Holds a DWORD of option flags for each wireless output in the DevicesWithZone group. Partition
 * assignment bits start at bit 16 and are set through SetPartition.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWirelessOutputOptions : DwordParam
    {
        public CpxWirelessOutputOptions()
            : base(CpxParamIndexes.WirelessOutputOptions)
        {
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.WirelessOutputOptionsCount;

        /// <summary>
        /// Partition bits start at bit 16.
        /// </summary>
        public void SetPartition(short partition, bool isAssigned)
        {
            // Partition 0 maps to bit 16 and partition 3 to bit 19. No range check is made, so
            // partition -1 would reach bit 15.
            SetBit(16 + partition, isAssigned);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
