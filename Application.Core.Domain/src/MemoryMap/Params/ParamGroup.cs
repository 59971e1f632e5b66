namespace Application.Core.Domain.MemoryMap.Params
{
    /// <summary>
    /// Explicit numbering 0–2, and Settings is the default value.
    /// </summary>
    public enum ParamGroup
    {
        Settings = 0,
        Users = 1,
        DevicesWithZone = 2,
    }
} // namespace Application.Core.Domain.MemoryMap.Params
