/*
 * Sets the capacity to 8, so Value keeps at most 8 characters and is written into 8 zero-padded
 * bytes.
 */
namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// String of at most 8 bytes.
    /// </summary>
    public class Str8Param : StrParamBase
    {
        public Str8Param()
        {
        }

        public Str8Param(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Str8;

        public override int Length => 8;

        public override Param ToStored()
        {
            // The stored copy is a plain Str8Param, so subclass type is dropped while Index, Group
            // and Value are kept.
            return new Str8Param(Index) { Group = Group, Value = Value };
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
