using System;
using System.Globalization;
using Application.Core.Utils;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Shows the serial number of a wireless device as printed on the device.
    /// </summary>
    public class UIntToWirelessDeviceSerialNumberConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToUInt32(value, culture).WirelessDeviceSerialNumberToString();
        }
    }
}
