/*
 * Binds the per-input response-type array, 128 Byte entries at indexes 260 to 387, to the
 * DevicesWithZone group; the setting is read only through the raw Value.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxInputResponseType : ByteParam
    {
        public CpxInputResponseType()
            : base(CpxParamIndexes.InputResponseType)
        {
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.InputResponseTypeCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
