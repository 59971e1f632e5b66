namespace Application.Core.Domain.MemoryMap.Params
{
    /// <summary>
    /// Implicit numbering from Byte = 0, so Str is 10, and inserting a member renumbers later ones.
    /// </summary>
    public enum ParamType
    {
        Byte = 0,
        Word,
        Dword,
        Str8,
        Str16,
        Str32,
        Str64,
        Str128,
        Str256,
        Dta,
        Str,
    }
} // namespace Application.Core.Domain.MemoryMap.Params
