using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// Attached to a ComboBox. Closed lists ignore arrows and the wheel, Space/Enter open and
    /// commit the list, and the popup is sized to its items.
    /// </summary>
    public class ComboBoxKeyboardBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled",
                typeof(bool),
                typeof(ComboBoxKeyboardBehavior),
                new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        private static readonly DependencyProperty DetachHandlersProperty =
            DependencyProperty.RegisterAttached("DetachHandlers",
                typeof(Action),
                typeof(ComboBoxKeyboardBehavior));

        private static readonly int MaxDropDownItems = 8;

        /// <summary>
        /// Static, so it is shared by every combo box. It holds the selection from when the last
        /// drop-down opened.
        /// </summary>
        private static object _previousValue;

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
            if (!(dependencyObject is ComboBox comboBox))
            {
                return;
            }

            (comboBox.GetValue(DetachHandlersProperty) as Action)?.Invoke();
            comboBox.ClearValue(DetachHandlersProperty);

            if (!(bool)dependencyPropertyChangedEventArgs.NewValue)
            {
                return;
            }

            EventHandler dropDownOpened = async (s, e) =>
            {
                // Deferred through the dispatcher so the item containers exist and have been
                // measured after opening.
                await comboBox.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _previousValue = comboBox.SelectedItem;

                    // Only the first item's height is used. If it is not generated yet,
                    // MaxDropDownHeight is left unchanged.
                    UIElement item = comboBox.ItemContainerGenerator.ContainerFromIndex(0) as UIElement;

                    if (item != null)
                    {
                        // Calculate the rendered height of the first item, and then multiply by our 
                        // MaxDropDownItems value to get the custom MaxDropDownHeight for this ComboBox.
                        double itemHeight = item.RenderSize.Height;
                        if (itemHeight > 0)
                        {
                            comboBox.MaxDropDownHeight = itemHeight * MaxDropDownItems;
                        }
                    }

                    double maximumItemWidth = 0;

                    // Only generated containers are measured.
                    for (int index = 0; index < comboBox.Items.Count; index++)
                    {
                        if (comboBox.ItemContainerGenerator.ContainerFromIndex(index) is UIElement container)
                        {
                            var desiredSize = container.DesiredSize;
                            if (desiredSize.Width > maximumItemWidth)
                            {
                                maximumItemWidth = desiredSize.Width;
                            }
                        }
                    }
                    var popup = BehaviorHelper.VisualDownwardSearch<Popup>(comboBox);

                    // The offset is the smaller of the two values. Example: width 200 with a
                    // widest item of 250 gives min(35, -33) = -33.
                    double dropLeft = comboBox.ActualWidth - 165;
                    double dropRight = comboBox.ActualWidth - (maximumItemWidth - 17);

                    popup.HorizontalOffset = Math.Min(dropLeft, dropRight);
                }));
            };

            KeyEventHandler previewKeyDown = (s, e) =>
            {
                // Arrows do not change the selection while the list is closed.
                if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Left || e.Key == Key.Right)
                {
                    if (!comboBox.IsDropDownOpen)
                    {
                        e.Handled = true;
                    }
                }

                // While the list is open, Tab moves the highlight down and Shift+Tab moves it up.
                if (e.Key == Key.Tab && comboBox.IsDropDownOpen)
                {
                    var keyEvent = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, (Keyboard.Modifiers == ModifierKeys.Shift) ? Key.Up : Key.Down)
                    {
                        RoutedEvent = Keyboard.KeyDownEvent,
                        Source = e.Source
                    };
                    e.Handled = true;
                    comboBox.RaiseEvent(keyEvent);
                }


                if (e.Key == Key.Space || e.Key == Key.Return) //Original key event will be hanled, change to ReturnKey for only the popup, in the toggle logic, ReturnKey should be blocked
                {
                    if (!comboBox.IsDropDownOpen)
                    {
                        comboBox.IsDropDownOpen = true;
                        e.Handled = true;
                        return;
                    }
                    var keyEvent = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, Key.Return)
                    {
                        RoutedEvent = Keyboard.KeyDownEvent,
                        Source = e.Source

                    };
                    e.Handled = true;
                    comboBox.RaiseEvent(keyEvent);


                    // Picking the same item again raises no selection change, so ChangeStateAction
                    // is invoked explicitly.
                    if (Equals(comboBox.SelectedItem, _previousValue))
                    {
                        if (comboBox.DataContext is ListItemModel model)
                        {
                            model.ChangeStateAction?.Invoke();
                        }
                    }
                }
            };
            MouseWheelEventHandler previewMouseWheel = (s, e) =>
            {
                // The wheel does not change a closed selection. Instead it is re-raised on the
                // parent ListViewItem so the list scrolls.
                if (comboBox.IsDropDownOpen == false)
                {
                    e.Handled = true;
                    // A ComboBox Border is the OriginalSource element, and the ListViewItem is its parent
                    if (e.OriginalSource is Border border)
                    {
                        ListViewItem parentItem = BehaviorHelper.VisualParentSearch<ListViewItem>(border);

                        MouseWheelEventArgs wheelArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                        {
                            RoutedEvent = Mouse.MouseWheelEvent,
                            Source = border
                        };

                        // Bubble the Event to the ListViewItem
                        parentItem.RaiseEvent(wheelArgs);
                    }
                }
            };

            comboBox.DropDownOpened += dropDownOpened;
            comboBox.PreviewKeyDown += previewKeyDown;
            comboBox.PreviewMouseWheel += previewMouseWheel;

            comboBox.SetValue(DetachHandlersProperty, new Action(() =>
            {
                comboBox.DropDownOpened -= dropDownOpened;
                comboBox.PreviewKeyDown -= previewKeyDown;
                comboBox.PreviewMouseWheel -= previewMouseWheel;
            }));
        }
    }
}
