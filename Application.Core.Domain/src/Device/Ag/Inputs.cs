namespace Application.Core.Domain.Device.Ag
{
    /// <summary>
    /// Input counts that AG family boards report in DeviceHardware.Inputs for the tracker
    /// variants: none with 3 auxiliary lines, and one with 1.
    /// </summary>
    public static class Inputs
    {
        public const int None3 = 0x03;
        public const int One1 = 0x11;
    }
}
