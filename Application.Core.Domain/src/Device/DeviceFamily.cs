namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Family numbers as DeviceHardware.Family reports them; they follow FamilyType.
    /// </summary>
    public static class DeviceFamily
    {
        public const int LX = (int)FamilyType.LX;
        public const int AG = (int)FamilyType.AG;
        public const int PX = (int)FamilyType.PX;
        public const int GD = (int)FamilyType.GD;
        public const int CP = (int)FamilyType.CP;
    }
}
