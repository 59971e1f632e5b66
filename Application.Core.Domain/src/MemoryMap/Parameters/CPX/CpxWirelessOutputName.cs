/*
 * Holds the name of each wireless output as a Str32Param, with one string per element, counted by
 * CpxParamIndexes.WirelessOutputNameCount.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxWirelessOutputName : Str32Param
    {
        public CpxWirelessOutputName()
            : base(CpxParamIndexes.WirelessOutputName)
        {
            // Places the names in ParamGroup.DevicesWithZone, alongside the output duration,
            // options and type.
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.WirelessOutputNameCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
