// Stand-in for the MaterialDesignThemes package: the time entry control.
using System;
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// The time it holds (SelectedTime) and whether it is entered as hh:mm:ss or hh:mm
    /// (WithSeconds). Its look (a text box) comes from the shell's styles.
    /// </summary>
    public class TimePicker : Control
    {
        public static readonly DependencyProperty WithSecondsProperty = DependencyProperty.Register(
            nameof(WithSeconds), typeof(bool), typeof(TimePicker), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(
            nameof(SelectedTime), typeof(DateTime?), typeof(TimePicker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool WithSeconds
        {
            get => (bool)GetValue(WithSecondsProperty);
            set => SetValue(WithSecondsProperty, value);
        }

        public DateTime? SelectedTime
        {
            get => (DateTime?)GetValue(SelectedTimeProperty);
            set => SetValue(SelectedTimeProperty, value);
        }
    }
}
