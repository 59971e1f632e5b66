using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// After an add or remove in a list whose DataContext is an IAddRemoveModel, raises a delayed
    /// mouse press on the item at SavedIndex so it is selected again.
    /// </summary>
    public class ListViewRestoreFocusBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ListViewRestoreFocusBehavior),
            new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        /// <summary>
        /// Both fields are static, so they track only the list most recently attached. OnLoaded
        /// replays against the list that raised Loaded.
        /// </summary>
        private static ListView listView;
        private static bool isLoaded = true;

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
            if (dependencyObject is not ListView lv)
                return;

            listView = lv;

            listView.Loaded += OnLoaded;
            listView.SelectionChanged += OnSelectionChanged;
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            // isLoaded is false only when a selection change was deferred because containers were
            // not yet generated.
            if (isLoaded || sender is not ListView loadedList)
                return;

            // Synthetic change with no added items and one removed slot. When nothing is selected,
            // it takes the cleared-selection branch.
            OnSelectionChanged(loadedList, new SelectionChangedEventArgs(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new object[0], new object[1]) { Source = loadedList });
        }

        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            isLoaded = true;
            if (e.Source is not ListView list)
                return;

            if (string.Equals(list.Name, "AdminListView", StringComparison.Ordinal))
                return;

            if (list.DataContext is not IAddRemoveModel addRemoveModel)
                return;

            // Until containers are generated the item list is incomplete, so the work is deferred
            // to Loaded.
            if (list.ItemContainerGenerator.Status is not System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                isLoaded = false;
                return;
            }
            // Left-button MouseDown raised on an item container in place of a user click.
            var clickEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = UIElement.MouseDownEvent, Source = e.Source };

            // The selection was cleared entirely. After 100 ms, the item at SavedIndex is pressed
            // if it still exists, and RemovedItem is reset.
            if (e.RemovedItems.Count > 0 && e.AddedItems.Count is 0 && list.SelectedItems.Count is 0)
            {
                try
                {
                    addRemoveModel.RemovedItem = false;
                    Task.Run(() =>
                    {
                        // The sleep runs on a pool thread. Access to the items goes back through
                        // the dispatcher.
                        System.Threading.Thread.Sleep(100);
                        list.Dispatcher.Invoke(() =>
                        {
                            var items = BehaviorHelper.GetAllViewItems<ListViewItem>(list);
                            // An out-of-range SavedIndex is ignored, e.g. -1, or 5 when only 5
                            // items remain.
                            if (addRemoveModel.SavedIndex >= 0 && addRemoveModel.SavedIndex < items.Count)
                            {
                                items[addRemoveModel.SavedIndex]?.RaiseEvent(clickEventArgs);
                            }
                        });
                    });
                }
                catch
                {
                }
            }

            // Past here, only changes that add exactly one item continue. ConnectionsListView
            // continues for any change.
            if (e.AddedItems.Count is not 1 && !string.Equals(list.Name, "ConnectionsListView", StringComparison.Ordinal))
                return;

            if (e.AddedItems.Count is 1 && addRemoveModel.AddedItem && list.SelectedItems.Count is 1)
            {
                try
                {
                    addRemoveModel.AddedItem = false;

                    Task.Run(() =>
                    {
                        // Index 0 waits 200 ms. Any other index waits 100 ms.
                        System.Threading.Thread.Sleep(addRemoveModel.SavedIndex > 0 ? 100 : 200);
                        list.Dispatcher.Invoke(() =>
                        {
                            var items = BehaviorHelper.GetAllViewItems<ListViewItem>(list);
                            if (addRemoveModel.SavedIndex >= 0 && addRemoveModel.SavedIndex < items.Count)
                            {
                                items[addRemoveModel.SavedIndex]?.RaiseEvent(clickEventArgs);
                            }
                            else if (addRemoveModel.IsMultiList && list.SelectedIndex >= 0 && list.SelectedIndex < items.Count)
                            {
                                items[list.SelectedIndex]?.RaiseEvent(clickEventArgs);
                            }
                        });
                    });
                }
                catch
                {
                }
            }

            // RemovedItem still set means the cleared-selection branch did not run. This path
            // waits 300 ms.
            if (addRemoveModel.RemovedItem)
            {
                try
                {
                    addRemoveModel.RemovedItem = false;

                    Task.Run(() =>
                    {
                        System.Threading.Thread.Sleep(300);
                        list.Dispatcher.Invoke(() =>
                        {
                            var items = BehaviorHelper.GetAllViewItems<ListViewItem>(list);
                            if (addRemoveModel.SavedIndex >= 0 && addRemoveModel.SavedIndex < items.Count)
                            {
                                items[addRemoveModel.SavedIndex]?.RaiseEvent(clickEventArgs);
                            }
                            else if (addRemoveModel.IsMultiList && list.SelectedIndex >= 0 && list.SelectedIndex < items.Count)
                            {
                                items[list.SelectedIndex]?.RaiseEvent(clickEventArgs);
                            }
                        });
                    });
                }
                catch
                {
                }
            }
        }
    }
}
