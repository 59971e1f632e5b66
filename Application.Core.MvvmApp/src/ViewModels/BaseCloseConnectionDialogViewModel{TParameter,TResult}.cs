using System.Threading.Tasks;
using MvvmCross;
using Application.Core.Services;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Dialog that works over a device connection and can end that connection when it is
    /// cancelled.
    /// </summary>
    public abstract class BaseCloseConnectionDialogViewModel<TParameter, TResult> : BaseDialogViewModel<TParameter, TResult>
    {
        /// <summary>
        /// Ends the current connection on a pool thread. The caller does not wait, and a failure
        /// while ending is logged and otherwise ignored.
        /// </summary>
        protected async void CloseConnection()
        {
            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();

            try
            {
                await Task.Run(() => connectionService.EndConnection(true));
            }
            catch (System.Exception ex)
            {
                _logger.Warn($"Closing the connection failed: {ex.Message}");
            }
        }
    }
}
