namespace Application.Core.Domain.Device
{
    /// <summary>
    /// AG is 2, the family ActiveGuard matches on. CP jumps to 6, leaving 5 unused.
    /// </summary>
    public enum FamilyType
    {
        None = 0,
        LX,
        AG,
        PX,
        GD,
        CP = 6,
    }
} // namespace Application.Core.Domain.Device
