namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// Smart device that drives a panel output. LineOut is the zero-based output line, wired
    /// outputs first; -1 when it is not linked.
    /// </summary>
    public interface ISmartDeviceOutput
    {
        int LineOut { get; set; }
    }
}
