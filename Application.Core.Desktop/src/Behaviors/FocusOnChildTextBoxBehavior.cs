using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// A left-button release on the container focuses the first visible text box, password box or
    /// combo box found beneath it. They are checked in that order, and only the first visible one
    /// is used.
    /// </summary>
    public class FocusOnChildTextBoxBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(FocusOnChildTextBoxBehavior),
            new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        private static void EnabledPropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not FrameworkElement container)
                return;

            container.MouseLeftButtonUp -= OnContainerMouseLeftButtonUp;
            if ((bool)dependencyPropertyChangedEventArgs.NewValue)
                container.MouseLeftButtonUp += OnContainerMouseLeftButtonUp;
        }

        private static void OnContainerMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is not FrameworkElement container)
                return;
                var textBox = BehaviorHelper.VisualDownwardSearch<TextBox>(container);
                if (textBox is { IsVisible: true })
                {
                    textBox.Focus();
                    // Selecting all lets the user overwrite the value straight away.
                    textBox.SelectAll();
                    return;
                }

                var passBox = BehaviorHelper.VisualDownwardSearch<PasswordBox>(container);
                if (passBox is { IsVisible: true })
                {
                    passBox.Focus();
                    passBox.SelectAll();
                    return;
                }

                var comboBox = BehaviorHelper.VisualDownwardSearch<ComboBox>(container);
                if (comboBox is not { IsVisible: true })
                    return;

                // A disabled combo box is left alone. The search does not go on to other controls.
                if (!comboBox.IsEnabled) 
                    return;

                // A second click on a combo box that already has focus closes its drop-down
                // instead of reopening it.
                if (comboBox.IsFocused)
                {
                    comboBox.IsDropDownOpen = false;
                }
                else
                {

                    comboBox.Focus();
                    comboBox.IsDropDownOpen = true;
                }
        }
    }
}
