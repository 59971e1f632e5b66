using Application.Core.Models;

namespace Application.Core.Interfaces
{
    /// <summary>
    /// An item shown in a list under a group header.
    /// </summary>
    public interface IGroupedModel
    {
        ModelGroup Group { get; set; }
    }
}
