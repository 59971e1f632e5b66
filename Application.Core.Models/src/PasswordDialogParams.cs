using Application.Core.Domain.Connection;
using System;

namespace Application.Core.Models
{
    /// <summary>
    /// Inputs for the password prompt.
    /// </summary>
    public class PasswordDialogParams
    {
        /// <summary>
        /// The defaults are a service-code prompt on its first try, with empty codes and serial
        /// number "0". MonitorDeviceCode is left null.
        /// </summary>
        public PasswordDialogParams()
        {
            this.DialogType = PasswordDialogType.ServiceCode;
            this.IsFirstTry = true;
            this.DeviceCode = String.Empty;
            this.Password = String.Empty;
            this.SerialNumber = "0";
        }

        /// <summary>
        /// SerialNumber in String format
        /// </summary>
        public string SerialNumber { get; set; }
        public OsmDeviceType DeviceType { get; set; }
        public PasswordDialogType DialogType { get; set; }
        public bool IsFirstTry { get; set; }
        public string DeviceCode { get; set; }
        public string Password { get; set; }
        public string MonitorDeviceCode { get; set; }
    }
}
