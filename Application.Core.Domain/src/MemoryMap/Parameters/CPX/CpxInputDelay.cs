/*
 * Wraps the multi-element double-word parameter at CpxParamIndexes.InputDelay, and places it in
 * the DevicesWithZone group.
 */
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxInputDelay : DwordParam
    {
        /// <summary>
        /// The constructor does not assign this constant, so an unwritten value still reads as
        /// zero.
        /// </summary>
        public const uint Default = 3000;

        public CpxInputDelay()
            : base(CpxParamIndexes.InputDelay)
        {
            // With this group, Config.ParamsGroupMatches compares this parameter when it checks
            // DevicesWithZone.
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.InputDelayCount;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
