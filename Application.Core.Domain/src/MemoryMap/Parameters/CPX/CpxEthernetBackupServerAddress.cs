/*
 * Wraps the Str64Param text parameter at CpxParamIndexes.EthernetBackupServerAddress, and
 * MemoryMapInfo.Lengths finds it through its parameterless constructor.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetBackupServerAddress : Str64Param
    {
        public CpxEthernetBackupServerAddress()
            : base(CpxParamIndexes.EthernetBackupServerAddress)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
