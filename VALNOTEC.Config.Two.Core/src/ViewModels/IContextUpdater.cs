using Application.Core.Domain.Device;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IContextUpdater
    {
        /// <summary>
        /// validates is true whenever the caller omits the argument.
        /// </summary>
        void UpdateContext(IDevice device, bool validates = true);
    }
}
