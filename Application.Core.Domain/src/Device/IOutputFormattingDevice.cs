using Application.Core.Domain.Outputs;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Implemented by devices that build full and short display names for outputs.
    /// </summary>
    public interface IOutputFormattingDevice
    {
        string FormatOutputName(IOutput output);
        string FormatOutputNameShort(IOutput output);
    }
} // namespace Application.Core.Domain.Device
