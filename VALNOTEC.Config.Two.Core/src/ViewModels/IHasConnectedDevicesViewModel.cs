namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IHasConnectedDevicesViewModel
    {
        void ConnectedDevicesGroupsChanged();
        /// <summary>
        /// element is untyped, so implementations must check its type themselves.
        /// </summary>
        void NavigateConnectedDeviceCommand(object element);
    }
}
