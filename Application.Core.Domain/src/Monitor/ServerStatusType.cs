using System.ComponentModel;

namespace Application.Core.Domain.Monitor
{
    /// <summary>SmartConnect Server status</summary>
    public enum ServerStatusType
    {
        /// <summary>
        /// Disconnected is 0, so an unset status reads as disconnected.
        /// </summary>
        [Description("Disconnected")]
        Disconnected = 0,
        [Description("Connected")]
        Connected = 1,
    } // enum ServerStatusType
} // namespace Application.Core.Domain.Monitor
