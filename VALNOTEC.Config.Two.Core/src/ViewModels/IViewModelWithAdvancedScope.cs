namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IViewModelWithAdvancedScope
    {
        /// <summary>
        /// Settable flag, so either side may expand or collapse the scope.
        /// </summary>
        bool IsExpanded { get; set; }
    }
}
