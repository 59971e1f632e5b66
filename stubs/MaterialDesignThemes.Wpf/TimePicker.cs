// Stand-in for the MaterialDesignThemes package: the time entry control.
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// The shell reads only WithSeconds: whether the time is entered as hh:mm:ss or hh:mm.
    /// </summary>
    public class TimePicker : Control
    {
        public static readonly DependencyProperty WithSecondsProperty = DependencyProperty.Register(
            nameof(WithSeconds), typeof(bool), typeof(TimePicker), new PropertyMetadata(false));

        public bool WithSeconds
        {
            get => (bool)GetValue(WithSecondsProperty);
            set => SetValue(WithSecondsProperty, value);
        }
    }
}
