/*
 * Sets the capacity to 64, which limits Value by characters and sets the written field to 64
 * zero-padded bytes.
 */
namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// String of at most 64 bytes.
    /// </summary>
    public class Str64Param : StrParamBase
    {
        public Str64Param()
        {
        }

        public Str64Param(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Str64;

        public override int Length => 64;

        public override Param ToStored()
        {
            // Copies into a plain Str64Param, so any subclass type is lost while Index, Group and
            // Value remain.
            return new Str64Param(Index) { Group = Group, Value = Value };
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
