using Application.Core.MvvmApp.Models.ListModels;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// Makes a button-based control, such as a check box, ignore input. Tab still passes so focus
    /// can move past it.
    /// </summary>
    public class ListViewCheckBoxReadOnlyBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ListViewCheckBoxReadOnlyBehavior),
            new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        private static readonly DependencyProperty IsMovableCheckBoxProperty = DependencyProperty.RegisterAttached("IsMovableCheckBox", typeof(bool), typeof(ListViewCheckBoxReadOnlyBehavior),
            new UIPropertyMetadata(false));

        private static void BlockKey(object sender, KeyEventArgs e)
        {
            // On movable items, only keys from elements bound to the movable model are
            // swallowed. Elsewhere every key except Tab is swallowed.
            if (e.Key is not Key.Tab) e.Handled = (bool)((DependencyObject)sender).GetValue(IsMovableCheckBoxProperty) ? BlockEventBySource(e) : true;
        }

        private static void BlockMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = BlockEventBySource(e);
        }

        private static bool BlockEventBySource(RoutedEventArgs e)
        {
            // True when the event started on an element bound to a MovableCheckableListItemModel.
            return (e.OriginalSource as FrameworkElement)?.DataContext is MovableCheckableListItemModel;
        }

        private static void EnabledPropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not ButtonBase container)
                return;

            // DataContext is read once, when the value changes. A later DataContext change does
            // not switch the mode.
            var isMovableCheckBox = container.DataContext is MovableCheckableListItemModel;
            var enabled = (bool)dependencyPropertyChangedEventArgs.NewValue;
            container.SetValue(IsMovableCheckBoxProperty, isMovableCheckBox);

            container.PreviewKeyDown -= BlockKey;
            container.PreviewKeyUp -= BlockKey;
            container.PreviewMouseDown -= BlockMouseDown;
            if (enabled)
            {
                container.PreviewKeyDown += BlockKey;
                container.PreviewKeyUp += BlockKey;
            }

            // Movable items keep hit testing, and only their model-bound parts swallow presses.
            // Other controls lose hit testing while Enabled is true.
            if (isMovableCheckBox)
            {
                container.Cursor = Cursors.Arrow;
                if (enabled)
                    container.PreviewMouseDown += BlockMouseDown;
            }
            else
                container.IsHitTestVisible = !(bool)dependencyObject.GetValue(EnabledProperty);
        }
    }
}
