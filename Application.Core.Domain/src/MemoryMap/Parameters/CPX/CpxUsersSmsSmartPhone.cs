/*
 * Wraps the CPX users SMS/smartphone byte as a flag parameter filed under ParamGroup.Users, with
 * bit 0 exposed as ClipEnabled.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxUsersSmsSmartPhone : ByteParam
    {
        public CpxUsersSmsSmartPhone()
            : base(CpxParamIndexes.UsersSmsSmartPhone)
        {
            // Group is assigned after the base constructor runs, which places this parameter in
            // the Users group.
            Group = ParamGroup.Users;
        }

        /// <summary>
        /// Maps to bit 0 alone, through the base GetBit and SetBit.
        /// </summary>
        public bool ClipEnabled
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
