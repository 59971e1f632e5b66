/*
 * One advanced (configuration) parameter of a smart device as the smart device service
 * describes it: its Z-Wave parameter number, limits, default and current value.
 */
namespace Application.Core.Domain.SmartDevices
{
    public class SmartDeviceAdvancedParameter
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
        public bool IsReadOnly { get; set; }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public uint DefaultValue { get; set; }
        public uint Value { get; set; }

        /// <summary>
        /// True when other describes the same parameter (same Id) within the known limits, so a
        /// value read from the device can be applied to it.
        /// </summary>
        public bool MatchesParameterWithKnownType(SmartDeviceAdvancedParameter other)
        {
            return other != null && other.Id == Id && Value >= other.MinValue && Value <= other.MaxValue;
        }
    }
}
