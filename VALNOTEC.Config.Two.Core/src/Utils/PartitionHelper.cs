using System.Collections.Generic;
using System.Linq;

using Application.Core.MvvmApp.Models.ListModels;
using VALNOTEC.Config.Two.Core.Models.ListModels;

namespace VALNOTEC.Config.Two.Core.Utils
{
    /// <summary>
    /// Builds partition indicator lists for the UI. Every overload returns an empty list on null or
    /// empty input.
    /// </summary>
    public static class PartitionHelper
    {
        public static IList<ListItemPartitionModel> CreatePartitionInfo(ICollection<CheckableListItemModel> partitions)
        {
            var partitionInfo = new List<ListItemPartitionModel>();
            if (partitions == null || !partitions.Any()) return partitionInfo;

            // The list is dense from 0 up to the highest Id. Ids {0, 2} give three items, with
            // index 1 unchecked. Negative Ids are never reached.
            int max = partitions.Max(p => p.Id);

            for (int i = 0; i <= max; i++)
            {
                var partition = partitions.FirstOrDefault(p => p.Id == i);
                partitionInfo.Add(new ListItemPartitionModel(partition != null && partition.Checked));
            }

            return partitionInfo;
        }

        public static IList<ListItemPartitionModel> CreatePartitionInfo(IDictionary<short, bool> partitions)
        {
            var partitionInfo = new List<ListItemPartitionModel>();
            if (partitions == null || !partitions.Any()) return partitionInfo;

            // Keys {0, 3} give four items. A key that is absent yields the default pair, whose
            // Value is false.
            int max = partitions.Keys.Max() + 1;

            for (int i = 0; i < max; i++)
            {
                var partition = partitions.FirstOrDefault(p => p.Key == i);
                partitionInfo.Add(new ListItemPartitionModel(partition.Value));
            }

            return partitionInfo;
        }

        public static IList<ListItemPartitionModel> CreatePartitionInfo(IEnumerable<bool> partitions)
        {
            // Uses the lower-partitions colour key as the default style.
            return CreatePartitionInfo(partitions, ListItemPartitionModel.DefaultColorResourceKey);
        }

        public static IList<ListItemPartitionModel> CreatePartitionInfo(IEnumerable<bool> partitions, string colorToUse)
        {
            var partitionInfo = new List<ListItemPartitionModel>();
            if (partitions == null || !partitions.Any()) return partitionInfo;

            partitionInfo = partitions.Select(p => new ListItemPartitionModel(p, colorToUse)).ToList();

            return partitionInfo;
        }

        public static string CreatePartitionInfoAsUnicodeString(IEnumerable<bool> partitions)
        {
            if (partitions == null || !partitions.Any())
                return string.Empty;

            // Index 0 marks an inactive partition and index 1 an active one, so true, false, true
            // gives "⚫ ⚪ ⚫".
            string[] symbols = { "⚪", "⚫" };
            var unicodePartitions = partitions
                .Select(p => p ? symbols[1] : symbols[0])
                .ToList();

            return string.Join(" ", unicodePartitions);
        }
    }
}
