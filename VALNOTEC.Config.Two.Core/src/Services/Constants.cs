namespace VALNOTEC.Config.Two.Core.Services
{
    /// <summary>
    /// Factory service codes. A configuration file that still holds the default code of its model
    /// opens with service access without asking for a code.
    /// </summary>
    public static class Constants
    {
        public static readonly string DefaultCpxCode = "1111";

        public static readonly string DefaultTransmitterCode = "1111";
    }
}
