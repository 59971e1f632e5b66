using System;

namespace Application.Core.Domain.Partitions
{
    /// <summary>
    /// Control panel partition: exit and alarm times (seconds), sound signalling and automatic
    /// arming and disarming times of day.
    /// </summary>
    public interface ICpxPartition : IPartition
    {
        string Name { get; set; }
        short TimeForExit { get; set; }
        short AlarmTime { get; set; }
        bool IsSoundSignallingOfTimeForEntry { get; set; }
        bool IsSoundSignallingOfTimeForExit { get; set; }
        bool IsAutoArmingTime { get; set; }
        TimeSpan AutoArmingTime { get; set; }
        bool IsAutoDisarmingTime { get; set; }
        TimeSpan AutoDisarmingTime { get; set; }
    }
}
