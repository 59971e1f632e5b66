/*
 * Sets the capacity to 16, so StrParamBase cuts Value to 16 characters and writes a 16-byte
 * zero-padded field.
 */
namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// String of at most 16 bytes.
    /// </summary>
    public class Str16Param : StrParamBase
    {
        public Str16Param()
        {
        }

        public Str16Param(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Str16;

        public override int Length => 16;

        public override Param ToStored()
        {
            // The copy is a plain Str16Param, so any derived type is lost while Index, Group and
            // Value stay.
            return new Str16Param(Index) { Group = Group, Value = Value };
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
