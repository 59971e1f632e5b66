/*
 * Ties the transmitter parameter index GprsServerBackupAddress to the Str64Param base; the class
 * adds only a constructor, so its behaviour is inherited.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterGprsServerBackupAddress : Str64Param
    {
        public TransmitterGprsServerBackupAddress()
            : base(TransmitterParamIndexes.GprsServerBackupAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
