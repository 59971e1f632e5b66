using System.Collections.Generic;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A titled group of rows. SubGroups holds groups shown below the rows.
    /// </summary>
    public class GroupListItemModel : ListItemModel
    {
        public List<ListItemModel> SubGroups { get; set; } = new List<ListItemModel>();
    }
}
