/*
 * A control panel partition. A blank or missing name shows as the default name built from the
 * one-based partition number.
 */
using System;
using Application.Core.Resources;
using Newtonsoft.Json;

namespace Application.Core.Domain.Partitions
{
    public class CpxPartition : ICpxPartition, ICloneable
    {
        public short Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public short TimeForExit { get; set; }
        public short AlarmTime { get; set; }
        public bool IsSoundSignallingOfTimeForEntry { get; set; }
        public bool IsSoundSignallingOfTimeForExit { get; set; }
        public bool IsAutoArmingTime { get; set; }
        public TimeSpan AutoArmingTime { get; set; }
        public bool IsAutoDisarmingTime { get; set; }
        public TimeSpan AutoDisarmingTime { get; set; }

        [JsonIgnore]
        public string DisplayName => string.IsNullOrEmpty(Name?.Trim()) ? GetDefaultName(Id) : Name;

        [JsonIgnore]
        public string DisplayNameFull => $"{Id + 1}. {DisplayName}";

        /// <summary>
        /// Id 0 gives "Partition 1".
        /// </summary>
        public static string GetDefaultName(short id) => $"{Resource.Partition} {id + 1}";

        public object Clone() => MemberwiseClone();
    }
}
