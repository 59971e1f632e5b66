/*
 * Holds one type byte for each wireless output in the DevicesWithZone group, counted by
 * CpxParamIndexes.WirelessOutputTypeCount.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWirelessOutputType : ByteParam
    {
        public CpxWirelessOutputType()
            : base(CpxParamIndexes.WirelessOutputType)
        {
            // Uses the same group as the other wireless output parameters.
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.WirelessOutputTypeCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
