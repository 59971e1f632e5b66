/*
 * Holds one DWORD duration for each wireless output, filed under DevicesWithZone and repeated
 * CpxParamIndexes.WirelessOutputDurationCount times.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWirelessOutputDuration : DwordParam
    {
        public CpxWirelessOutputDuration()
            : base(CpxParamIndexes.WirelessOutputDuration)
        {
            // The Name, Options and Type wireless output classes set the same group, which keeps
            // these parameters together.
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.WirelessOutputDurationCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
