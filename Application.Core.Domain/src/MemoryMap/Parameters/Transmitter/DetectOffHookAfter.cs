/*
 * Binds the transmitter off-hook detection index to a DwordParam and publishes a default value.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class DetectOffHookAfter : DwordParam
    {
        /// <summary>
        /// The constructor does not apply this value; callers assign it themselves.
        /// </summary>
        public const uint DefaultValue = 100;

        public DetectOffHookAfter()
            : base(TransmitterParamIndexes.DetectOffHookAfter)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
