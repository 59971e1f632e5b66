namespace VALNOTEC.Config.Two.Core.Models
{
    public interface IListItem
    {
        /// <summary>
        /// List items only have to supply an icon resource name.
        /// </summary>
        string IconResourceName { get; }
    }
}
