/*
 * Ties the transmitter parameter index GprsServerBackupPortNumber to Str8Param; beyond the
 * constructor nothing is added, so storage and access come from that base.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterGprsServerBackupPortNumber : Str8Param
    {
        public TransmitterGprsServerBackupPortNumber()
            : base(TransmitterParamIndexes.GprsServerBackupPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
