using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Application.Core.MvvmApp.Models;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// Attached to a ButtonBase. Enter toggles the button by being re-raised as Space, and arrow
    /// keys expand or collapse an IExpandingModel context. The read-only state is read once, when
    /// the property is set.
    /// </summary>
    public class CheckBoxKeyboardBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled",
                typeof(bool),
                typeof(CheckBoxKeyboardBehavior),
                new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        private static readonly DependencyProperty KeyHandlersProperty =
            DependencyProperty.RegisterAttached("KeyHandlers",
                typeof(KeyEventHandler[]),
                typeof(CheckBoxKeyboardBehavior),
                new PropertyMetadata(null));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        private static void EnabledPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (!(dependencyObject is ButtonBase baseButton))
            {
                return;
            }
            if (baseButton.GetValue(KeyHandlersProperty) is KeyEventHandler[] oldHandlers)
            {
                baseButton.PreviewKeyDown -= oldHandlers[0];
                baseButton.PreviewKeyUp -= oldHandlers[1];
                baseButton.ClearValue(KeyHandlersProperty);
            }
            if (!(bool)dependencyPropertyChangedEventArgs.NewValue)
            {
                return;
            }
            var readOnlyItem = baseButton.DataContext as ICheckableListItem;
            var isReadOnlyItem = readOnlyItem != null && readOnlyItem.IsReadOnly;
            KeyEventHandler keyDown = (s, e) =>
            {
                // Enter is re-raised as Space on both key down and key up, because a button acts
                // on the Space down/up pair.
                if ((e.Key == Key.Return) && isReadOnlyItem==false)
                {
                    //Need to translate "Enter" key to a "Toggle" action
                    var keyevent = new KeyEventArgs(e.KeyboardDevice, e.InputSource, 0, Key.Space)
                    {
                        RoutedEvent = Keyboard.KeyDownEvent,
                        Source = e.Source
                    };
                    e.Handled = true;
                    baseButton.RaiseEvent(keyevent);
                }
                // ExpandCommand runs on Right/Down while collapsed and on Left/Up while expanded.
                if (baseButton.DataContext is IExpandingModel model)
                {
                    if (model.IsExpanded)
                    {
                        if (e.Key is Key.Left or Key.Up)
                        {
                            model.ExpandCommand.Execute(null);
                        }
                    }
                    else
                    {
                        if (e.Key is Key.Right or Key.Down)
                        {
                            model.ExpandCommand.Execute(null);
                        }
                    }
                }
                // Left, Up, Right and Down are contiguous in Key, and all four are consumed so
                // focus does not move.
                if (e.Key is >= Key.Left and <= Key.Down)
                {
                    e.Handled = true;
                }
            };

            KeyEventHandler keyUp = (s, e) =>
            {
                if ((e.Key == Key.Return) && isReadOnlyItem == false)
                {
                    //Need to translate "Enter" key to a "Toggle" action
                    var keyevent = new KeyEventArgs(e.KeyboardDevice, e.InputSource, 0, Key.Space)
                    {
                        RoutedEvent = Keyboard.KeyUpEvent,
                        Source = e.Source
                    };
                    e.Handled = true;
                    baseButton.RaiseEvent(keyevent);
                }
            };

            baseButton.PreviewKeyDown += keyDown;
            baseButton.PreviewKeyUp += keyUp;
            baseButton.SetValue(KeyHandlersProperty, new[] { keyDown, keyUp });
        }
    }
}
