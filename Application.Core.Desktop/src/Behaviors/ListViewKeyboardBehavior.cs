using Application.Core.Desktop.Controls;
using Application.Core.MvvmApp.Models.ListModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// Input rules for a ListView. Only the left button acts, and the selection stays scrolled into
    /// view. Delete and plus press the remove and add buttons. BlockingKeys swallows Home, End,
    /// Page Up and Page Down.
    /// </summary>
    public class ListViewKeyboardBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ListViewKeyboardBehavior),
            new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        public static readonly DependencyProperty BlockingKeysProperty = DependencyProperty.RegisterAttached("BlockingKeys", typeof(bool), typeof(ListViewKeyboardBehavior),
            new UIPropertyMetadata(false, BlockingPropertyChangedCallback));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static bool GetBlockingKeys(DependencyObject obj)
        {
            return (bool)obj.GetValue(BlockingKeysProperty);
        }

        public static void SetBlockingKeys(DependencyObject obj, bool value)
        {
            obj.SetValue(BlockingKeysProperty, value);
        }

        private static void EnabledPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not ListView listView)
                return;

            listView.PreviewMouseDown += (s, e) =>
            {
                // Right and middle presses are swallowed, so they never change the selection.
                if (e.ChangedButton is not MouseButton.Left)
                    e.Handled = true;
            };

            listView.PreviewLostKeyboardFocus += (s, e) =>
            {
            };

            // SourceUpdated is raised only for bindings that set NotifyOnSourceUpdated.
            listView.SourceUpdated += (s, e) =>
            {
                listView.ScrollIntoView(listView.SelectedItem);
            };

            listView.SelectionChanged += (s, e) =>
            {
                listView.ScrollIntoView(listView.SelectedItem);
            };

            listView.Items.CurrentChanged += async (s, e) =>
            {
                // Scrolls only when exactly one item is selected. The scroll waits 10 ms and then
                // resumes on the UI thread.
                if (listView.SelectedItems.Count is not 1)
                    return;

                await Task.Delay(10);
                listView.ScrollIntoView(listView.SelectedItem);
            };

            listView.KeyUp += (s, e) =>
            {
                // Add is the numeric-keypad plus. OemPlus is the main-keyboard plus/equals key.
                if (e.Key is not (Key.Delete or Key.Add or Key.OemPlus)) 
                    return;

                var baseName = e.Key is Key.Delete ? "RemoveButton" : "AddButton";
                // Buttons are looked for in the enclosing ScrollViewer first, then in the
                // enclosing MaterialCard.
                var scrollView = BehaviorHelper.VisualParentSearch<ScrollViewer>(listView);
                var buttons = BehaviorHelper.VisualChildrenSearch<Button>(scrollView);
                if (!buttons.Any())
                {
                    var materialCard = BehaviorHelper.VisualParentSearch<MaterialCard>(listView);
                    buttons = BehaviorHelper.VisualChildrenSearch<Button>(materialCard);
                }

                // Example: in "UsersListView", Delete looks for "RemoveButtonUsers" or plain
                // "RemoveButton".
                var buttonName = baseName + listView.Name.Replace("ListView", "");
                // The first button matching either name is used. If none matches, null is passed
                // to ActivateButton.
                var item = buttons.FirstOrDefault(btn => btn.Name == buttonName || btn.Name == baseName);
                BehaviorHelper.ActivateButton(item);
            };
        }

        private static void BlockingPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not Control control)
                return;

            // Next and Prior are Page Down and Page Up.
            var blockedKeys = new[] { Key.Home, Key.BrowserHome, Key.End, Key.Next, Key.Prior };
            control.PreviewKeyDown += (s, e) =>
            {
                var types = new[]
                {
                    typeof(SliderListItemModel),
                    typeof(SliderFloatingListItemModel)
                };
                // Slider rows, and lists whose items include slider models, keep these keys.
                if (types.Contains(control.DataContext?.GetType()))
                    return;

                if (control.DataContext is ListItemModel childrenList)
                    if (childrenList.Items.Select(el => el.GetType()).Intersect(types).Any())
                        return;

                if (blockedKeys.Contains(e.Key))
                    e.Handled = true;
            };
        }
    }
}
