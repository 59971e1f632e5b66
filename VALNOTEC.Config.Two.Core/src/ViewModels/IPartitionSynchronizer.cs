using Application.Core.Domain.Device;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IPartitionSynchronizer
    {
        /// <summary>
        /// validates defaults to true, the same as IContextUpdater.UpdateContext.
        /// </summary>
        void RefreshPartitions(IDevice device, bool validates = true);
    }
}
