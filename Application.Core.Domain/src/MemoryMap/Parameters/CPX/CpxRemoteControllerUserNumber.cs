/*
 * Per-remote-controller byte, 64 entries at Byte indexes 436 to 499, filed in the Users group
 * rather than DevicesWithZone; its entries line up with the 64 button words.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxRemoteControllerUserNumber : ByteParam
    {
        public CpxRemoteControllerUserNumber()
            : base(CpxParamIndexes.RemoteControllerUserNumber)
        {
            Group = ParamGroup.Users;
        }

        public override int ElementCount => CpxParamIndexes.RemoteControllerUserNumberCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
