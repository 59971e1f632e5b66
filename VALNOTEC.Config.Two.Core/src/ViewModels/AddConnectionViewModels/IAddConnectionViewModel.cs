using System.Threading.Tasks;
using Application.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels
{
    /// <summary>
    /// Closes the add or edit dialog and hands back the resulting connection.
    /// </summary>
    public interface IAddConnectionViewModel
    {
        Task CloseCommand(ConnectionBase obj);
    }
}
