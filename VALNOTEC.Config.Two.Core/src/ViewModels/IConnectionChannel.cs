using Application.Core.Domain.Monitoring;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IConnectionChannel
    {
        bool IsShown { get; set; }

        /// <summary>
        /// ChannelType is read-only; only visibility changes through this interface.
        /// </summary>
        ChannelType ChannelType { get; }
    }
}
