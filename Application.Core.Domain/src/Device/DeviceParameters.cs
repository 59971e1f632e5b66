namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Model-specific numbers that the shared code uses in calculations.
    /// </summary>
    public class DeviceParameters
    {
        /// <summary>
        /// Added to an output id to get the output number the monitoring events use.
        /// </summary>
        public int MonitorOutputOffset { get; set; }
    }
}
