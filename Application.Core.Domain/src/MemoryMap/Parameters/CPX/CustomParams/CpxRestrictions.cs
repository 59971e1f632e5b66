/*
 * Exposes the CPX restrictions byte, with bit 0 mapped to IsAllowUsersRemoteManagement.
 */
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
{
    public class CpxRestrictions : ByteParam
    {
        public CpxRestrictions()
            : base(CpxParamIndexes.Restrictions)
        {
        }

        /// <summary>
        /// Only bit 0 has a name here; any other bits can be reached only through the inherited
        /// value.
        /// </summary>
        public bool IsAllowUsersRemoteManagement
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
