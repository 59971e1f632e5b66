using Application.Core.Domain.Inputs;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Implemented by devices that build full and short display names for inputs.
    /// </summary>
    public interface IInputFormattingDevice
    {
        string FormatInputName(IInput input);
        string FormatInputNameShort(IInput input);
    }
} // namespace Application.Core.Domain.Device
