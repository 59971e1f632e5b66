namespace Application.Core.Domain.WirelessDevices.Keypads
{
    /// <summary>
    /// Wireless keypad; models say whether one keypad can serve several partitions.
    /// </summary>
    public abstract class Keypad : WirelessDevice
    {
        public abstract bool SupportMultiPartitions { get; }

        public override WirelessDeviceType Type => WirelessDeviceType.Keypad;
        public override string IconResourceName => "Keypad";
    }
}
