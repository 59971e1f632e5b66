using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Application.Core.Desktop.Behaviors
{
    public class HeaderButtonFocusBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(HeaderButtonFocusBehavior), 
            new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        /// <summary>
        /// Set by a left press and cleared on every release. It is static, so all buttons using
        /// this behavior share it.
        /// </summary>
        private static bool handledMouse = false;
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        private static void EnabledPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not Button btn) 
                return;

            btn.PreviewMouseUp += (s,e) =>
            {
                // The button is activated only on a release that follows a left press seen by this
                // behavior.
                if (handledMouse && btn.IsMouseCaptured)
                {
                    btn.ReleaseMouseCapture();
                    if (new Rect(btn.RenderSize).Contains(e.GetPosition(btn)))
                        BehaviorHelper.ActivateButton(btn);
                }
                handledMouse = false;

            };

            btn.PreviewMouseDown += (s, e) =>
            {
                if (!GetEnabled(btn) || e.ChangedButton is not MouseButton.Left || e.LeftButton != MouseButtonState.Pressed) 
                    return;

                handledMouse = true;
                btn.CaptureMouse();
                // Marking the press handled stops the button's own press handling. Activation then
                // comes from the release above.
                e.Handled = true;
            };
        }
    }
}
