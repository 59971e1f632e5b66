// Stand-in for the MaterialDesignThemes package: a content area coloured by the theme.
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// A plain content control: the shell uses it as a XAML element and a search target only.
    /// </summary>
    public class ColorZone : ContentControl
    {
    }
}
