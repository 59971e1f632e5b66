using Application.Core.MvvmApp.Models.ListModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IPartitionHolderViewModel
    {
        GroupListItemModel PartitionsGroup { get; set; }

        /// <summary>
        /// element is untyped, so implementations must check its type themselves.
        /// </summary>
        void NavigateConnectedPartitionCommand(object element);
    }
}
