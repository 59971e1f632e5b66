using System;
using Application.Core.Domain.WirelessDevices;
using VALNOTEC.Config.Two.Core.Models.ZonesAndDevices;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IAddZoneOrDeviceDialogViewModel
    {
        /// <summary>
        /// Validation is injected as a delegate, so the caller decides which devices pass.
        /// </summary>
        Func<WirelessDevice, bool, ValidateDeviceTypeResult> IsCorrectWirelessDeviceType { get; set; }
    }
}
