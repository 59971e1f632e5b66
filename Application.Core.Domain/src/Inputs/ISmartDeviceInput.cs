namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Smart device that reports on a panel zone. LineIn is the zero-based zone id, -1 when it is
    /// not linked.
    /// </summary>
    public interface ISmartDeviceInput
    {
        int LineIn { get; set; }
    }
}
