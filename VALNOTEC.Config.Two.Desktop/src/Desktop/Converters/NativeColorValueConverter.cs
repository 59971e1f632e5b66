using MvvmCross.Platforms.Wpf.Converters;

namespace VALNOTEC.Config.Two.Desktop.Converters
{
    /// <summary>
    /// Exposes the identity colour converter to XAML bindings as a WPF value converter.
    /// </summary>
    public class NativeColorValueConverter : MvxNativeValueConverter<OwnMvxNativeColorValueConverter>
    {
    }
}
