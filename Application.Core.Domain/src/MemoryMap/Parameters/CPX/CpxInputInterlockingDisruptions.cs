/*
 * Wraps the multi-element single-byte parameter at CpxParamIndexes.InputInterlockingDisruptions,
 * and places it in the DevicesWithZone group.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxInputInterlockingDisruptions : ByteParam
    {
        /// <summary>
        /// This is a byte constant that the constructor does not assign; a Config that never stored
        /// the value reads zero.
        /// </summary>
        public const byte Default = 3;

        public CpxInputInterlockingDisruptions()
            : base(CpxParamIndexes.InputInterlockingDisruptions)
        {
            // Config.ParamsGroupMatches compares this parameter when it checks DevicesWithZone.
            Group = ParamGroup.DevicesWithZone;
        }

        /// <summary>
        /// The count is kept in CpxParamIndexes next to the index.
        /// </summary>
        public override int ElementCount => CpxParamIndexes.InputInterlockingDisruptionsCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
