/*
 * Sets the capacity to 256, the limit StrParamBase applies both when cutting Value and when
 * padding the written field.
 */
namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// String of at most 256 bytes.
    /// </summary>
    public class Str256Param : StrParamBase
    {
        public Str256Param()
        {
        }

        public Str256Param(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Str256;

        public override int Length => 256;

        public override Param ToStored()
        {
            // Builds a plain Str256Param, so a subclass's stored copy keeps Index, Group and Value
            // but not its own type.
            return new Str256Param(Index) { Group = Group, Value = Value };
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
