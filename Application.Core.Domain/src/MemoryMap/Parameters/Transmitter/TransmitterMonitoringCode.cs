/*
 * Str8 string parameter at the MonitoringCode index, with storage and encoding inherited from
 * Str8Param.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterMonitoringCode : Str8Param
    {
        public TransmitterMonitoringCode()
            : base(TransmitterParamIndexes.MonitoringCode)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
