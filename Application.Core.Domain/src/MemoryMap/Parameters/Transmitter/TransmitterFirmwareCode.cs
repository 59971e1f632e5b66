/*
 * Str8 string parameter at the FirmwareCode index, with all behaviour inherited from Str8Param.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterFirmwareCode : Str8Param
    {
        public TransmitterFirmwareCode()
            : base(TransmitterParamIndexes.FirmwareCode)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
