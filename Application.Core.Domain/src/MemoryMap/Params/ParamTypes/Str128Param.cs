/*
 * Fixes the capacity at 128, which StrParamBase uses both to cut Value by characters and to size
 * the zero-padded field.
 */
namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// String of at most 128 bytes.
    /// </summary>
    public class Str128Param : StrParamBase
    {
        public Str128Param()
        {
        }

        public Str128Param(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Str128;

        public override int Length => 128;

        public override Param ToStored()
        {
            // Returns a plain Str128Param, so a derived type is dropped while Index, Group and
            // Value are kept.
            return new Str128Param(Index) { Group = Group, Value = Value };
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
