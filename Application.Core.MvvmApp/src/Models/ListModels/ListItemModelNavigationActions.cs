using System;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// What an expander row does when the user opens or closes it.
    /// </summary>
    public class ListItemModelNavigationActions
    {
        public Action OnAction { get; set; }
    }
}
