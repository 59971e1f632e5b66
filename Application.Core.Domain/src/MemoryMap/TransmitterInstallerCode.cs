/*
 * Declares the InstallerCode transmitter parameter as a Str8Param by handing its index to the base
 * constructor, with no further members.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterInstallerCode : Str8Param
    {
        public TransmitterInstallerCode()
            : base(TransmitterParamIndexes.InstallerCode)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
