/*
 * Wraps the double-word parameter that Config.DeviceType reads and that Config.Merge skips unless
 * withDeviceType is set.
 */
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxDeviceType : DwordParam
    {
        public CpxDeviceType()
            : base(CpxParamIndexes.DeviceType)
        {
        }

        public DeviceType Type
        {
            // An enum cast never throws, so a stored number that no DeviceType member has comes
            // back as that bare number.
            get => (DeviceType)Value;
            set => Value = (uint)value;
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
