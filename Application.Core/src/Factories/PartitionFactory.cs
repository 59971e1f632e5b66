using System.Collections.Generic;
using Application.Core.DataContext;
using Application.Core.Domain.Partitions;
using MvvmCross;

namespace Application.Core.Factories
{
    /// <summary>
    /// Builds the partitions of control panels and transmitters: new ones from their id, and
    /// device copies of edited (observable) partitions.
    /// </summary>
    public static class PartitionFactory
    {
        /// <summary>
        /// A transmitter partition with no arming input.
        /// </summary>
        public const short NoArmingInput = -1;

        public static CpxPartition GetPartition(int id)
        {
            return new CpxPartition
            {
                Id = (short)id
            };
        }

        public static CpxPartition GetPartition(ICpxPartition partition)
        {
            return new CpxPartition
            {
                Id = partition.Id,
                Name = partition.Name,
                IsDefault = partition.IsDefault,
                TimeForExit = partition.TimeForExit,
                AlarmTime = partition.AlarmTime,
                IsSoundSignallingOfTimeForEntry = partition.IsSoundSignallingOfTimeForEntry,
                IsSoundSignallingOfTimeForExit = partition.IsSoundSignallingOfTimeForExit,
                IsAutoArmingTime = partition.IsAutoArmingTime,
                AutoArmingTime = partition.AutoArmingTime,
                IsAutoDisarmingTime = partition.IsAutoDisarmingTime,
                AutoDisarmingTime = partition.AutoDisarmingTime
            };
        }

        public static TransmitterPartition GetTransmitterPartition(short id)
        {
            return new TransmitterPartition
            {
                Id = id,
                ArmingInputNumber = NoArmingInput
            };
        }

        /// <summary>
        /// A copy keeps the arming input of a device partition; an edited partition that is not a
        /// device partition gets none.
        /// </summary>
        public static TransmitterPartition GetTransmitterPartition(ITransmitterPartition partition)
        {
            var armingInputNumber = partition is TransmitterPartition transmitterPartition
                ? transmitterPartition.ArmingInputNumber
                : NoArmingInput;

            return GetTransmitterPartition(partition, armingInputNumber);
        }

        /// <summary>
        /// The arming input number is stored as the device keeps it (one-based on devices without
        /// a tamper input).
        /// </summary>
        public static TransmitterPartition GetTransmitterPartition(ITransmitterPartition partition, int armingInputNumber)
        {
            return new TransmitterPartition
            {
                Id = partition.Id,
                Name = partition.Name,
                TimeForExit = partition.TimeForExit,
                TimeForEntry = partition.TimeForEntry,
                ArmingInputNumber = (short)armingInputNumber
            };
        }

        /// <summary>
        /// One unassigned entry per partition of the device being edited, keyed by partition id.
        /// Without an open device the map is empty.
        /// </summary>
        public static IDictionary<short, bool> GetUnassignedPartitions()
        {
            var context = Mvx.IoCProvider?.Resolve<IDataContext>();
            var count = context?.ObservableDevice?.Counts?.Partitions ?? context?.CurrentContext?.Counts?.Partitions ?? 0;
            return GetUnassignedPartitions(count);
        }

        public static IDictionary<short, bool> GetUnassignedPartitions(int partitionsCount)
        {
            var partitions = new Dictionary<short, bool>();
            for (short i = 0; i < partitionsCount; i++)
            {
                partitions.Add(i, false);
            }

            return partitions;
        }
    }
}
