using System.Collections.Generic;
using VALNOTEC.Config.Two.Core.Models.ListModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public interface IPartitionDisplayer
    {
        /// <summary>
        /// The setter lets the whole list be replaced, not only its items.
        /// </summary>
        IList<ListItemPartitionModel> PartitionInfo { get; set; }
    }
}
