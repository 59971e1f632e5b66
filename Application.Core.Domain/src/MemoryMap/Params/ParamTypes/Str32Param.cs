/*
 * Sets the capacity to 32, so Value keeps at most 32 characters and is written into 32 zero-padded
 * bytes.
 */
namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// String of at most 32 bytes.
    /// </summary>
    public class Str32Param : StrParamBase
    {
        public Str32Param()
        {
        }

        public Str32Param(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Str32;

        public override int Length => 32;

        public override Param ToStored()
        {
            // Returns a plain Str32Param, so a derived type is dropped while Index, Group and
            // Value carry over.
            return new Str32Param(Index) { Group = Group, Value = Value };
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
