/*
 * Binds the per-input sensitivity array, 128 Dword entries at indexes 275 to 402, to the
 * DevicesWithZone group; the raw Value carries the setting with no bit fields.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxInputSensitivity : DwordParam
    {
        public CpxInputSensitivity()
            : base(CpxParamIndexes.InputSensitivity)
        {
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.InputSensitivityCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
