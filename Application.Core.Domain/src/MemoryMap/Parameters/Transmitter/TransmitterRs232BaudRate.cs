/*
 * Binds the transmitter's RS-232 baud rate index to DwordParam storage and inherits all value
 * handling from that class.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterRs232BaudRate : DwordParam
    {
        public TransmitterRs232BaudRate()
            : base(TransmitterParamIndexes.Rs232BaudRate)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
