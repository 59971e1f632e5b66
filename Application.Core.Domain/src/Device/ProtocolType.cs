using System.ComponentModel;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Values are explicit and not contiguous: ContactID is 0, SIA is 3, and 1–2 are unused.
    /// </summary>
    public enum ProtocolType
    {
        [Description("ContactID")]
        ContactID = 0x00,
        [Description("SIA")]
        SIA = 0x03,
    }
} // namespace Application.Core.Domain.Device
