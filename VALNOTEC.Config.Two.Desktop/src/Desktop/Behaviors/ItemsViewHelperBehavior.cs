using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Application.Core.MvvmApp.Models.MenuModels;
using VALNOTEC.Config.Two.Core.ViewModels;
using Application.Core.Desktop.Behaviors;
using Application.Core.MvvmApp.Models.ListModels;
using System;

namespace VALNOTEC.Config.Two.Desktop.Behaviors
{
    /// <summary>
    /// Attached behaviour for ListViews. Handlers are attached whenever Enabled changes, whatever
    /// the new value.
    /// </summary>
    public class ItemsViewHelperBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ItemsViewHelperBehavior), new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        // Get the attached property
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        // Set the attached property
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        private static void EnabledPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (!(dependencyObject is ListView itemsView))
            {
                return;
            }

            itemsView.Loaded += ListView_Loaded;
            itemsView.PreviewMouseDown += ListView_PreviewMouseDown;

            // While the left button is held, mouse capture taken by the list is released, so
            // moving the pointer does not leave the list holding capture.
            itemsView.MouseMove += (s, e) =>
            {
                if (itemsView.IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
                {
                    itemsView.ReleaseMouseCapture();
                }
            };


        }

        /// <summary>
        /// Most recently loaded ListView; the channel-node handlers take MainViewModel from it,
        /// whichever list raised the event.
        /// </summary>
        private static ListView _loadedListView;
        private static void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ListView listView))
            {
                return;
            }


            _loadedListView = listView;

            // Forces container generation before ContainerFromIndex is queried; items that still
            // have no container return null and get no handlers.
            listView.UpdateLayout();
            for (var i = 0; i < _loadedListView.ItemContainerGenerator.Items.Count; i++)
            {
                if (listView.ItemContainerGenerator.ContainerFromIndex(i) is ListViewItem lvi)
                {
                    AddActionsForListItem(listView, ref lvi);
                }
            }


            // The right menu collapses items flagged HiddenInStartView while MainViewModel is in
            // the start view, and re-evaluates on every RightMenuUpdated.
            if (listView.Name == "RightMenuListView")
            {
                var mainModel = listView.DataContext as MainViewModel;
                EventHandler updateRightMenu = (s, ea) =>
                {
                    for (var i = 0; i < listView.ItemContainerGenerator.Items.Count; i++)
                    {
                        if (listView.ItemContainerGenerator.ContainerFromIndex(i) is ListViewItem lvi)
                        {
                            var content = lvi.Content as MenuItemBaseModel;
                            lvi.Visibility = content.HiddenInStartView && mainModel.InStartView ? Visibility.Collapsed : Visibility.Visible;
                        }
                    }

                    listView.UpdateLayout();
                };
                mainModel.RightMenuUpdated += updateRightMenu;

                // Applied once immediately so visibility is correct before the first update event.
                updateRightMenu(null, null);
            }
        }

        /// <summary>
        /// Set by a left press on a right-menu item and reset by every MouseUp, so a release opens
        /// content only after such a press.
        /// </summary>
        private static bool handledMouse = false;
        private static void ListView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only left presses reach the list; other buttons are marked handled.
            e.Handled = e.ChangedButton != MouseButton.Left;
        }

        /// <summary>
        /// Menu items and nodes with content get click and key handlers; any other item can neither
        /// take focus nor be hit by the mouse.
        /// </summary>
        private static void AddActionsForListItem(ListView listView, ref ListViewItem lvi)
        {
            var content = lvi.Content as MenuItemBaseModel;

            if (content is MenuItemModel)
            {
                lvi.PreviewMouseDown += ListItem_PreviewMouseDown;
                lvi.PreviewKeyDown += ListItem_PreviewKeyDown;

                if (listView.Name == "RightMenuListView")
                {
                    lvi.KeyDown += ListItemRight_KeyDown;
                    lvi.PreviewMouseDown += ListItemRight_PreviewMouseDown;
                    lvi.MouseUp += ListItemRight_MouseUp;
                }
            }
            else if (content is MenuNodeModel menuNodeModel && menuNodeModel.Content != null)
            {
                lvi.PreviewMouseDown += ListItem_PreviewMouseDown;
                lvi.PreviewKeyDown += ListItem_PreviewKeyDown;
                lvi.LostKeyboardFocus += ListItem_LostKeyboardFocus;
            }
            else
            {
                lvi.Focusable = false;
                lvi.IsHitTestVisible = false;
            }

            // Every item, including the inert ones, passes through the focus filter.
            lvi.PreviewGotKeyboardFocus += ListItem_PreviewGotKeyboardFocus;
        }

        private static void ListItemRight_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListViewItem lvi))
            {
                return;
            }
            if (handledMouse)
            {
                var listView = lvi.VisualParentSearch<ListView>();
                var mainModel = listView.DataContext as MainViewModel;
                foreach (var item in listView.GetAllViewItems<ListViewItem>())
                {
                    item.ClearFocusFrom();
                }


                mainModel.SetContentCommand(lvi.Content);
            }


            handledMouse = false;
        }

        private static void ListItemRight_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListViewItem))
            {
                return;
            }

            if (e.ChangedButton == MouseButton.Left && e.LeftButton == MouseButtonState.Pressed)
            {
                handledMouse = true;
                // Handling the press keeps the item from selecting itself; the content is opened
                // in MouseUp instead.
                e.Handled = true;

                var focusedElement = Keyboard.FocusedElement;
                if (focusedElement is Control control)
                {
                    // A focused password entry is sent PreviewLostKeyboardFocus by hand, because
                    // the handled press does not move focus away from it.
                    if (control.DataContext is PasswordTextListItemModel)
                    {

                        var lostKeyArg = new KeyboardFocusChangedEventArgs(Keyboard.PrimaryDevice, e.Timestamp, focusedElement, e.Source as IInputElement)
                        {
                            RoutedEvent = UIElement.PreviewLostKeyboardFocusEvent,
                            Source = focusedElement
                        };
                        (focusedElement as UIElement)?.RaiseEvent(lostKeyArg);
                    }
                }
            }
        }

        private static void ListItemRight_KeyDown(object sender, KeyEventArgs e)
        {
            var lvi = sender as ListViewItem;
            if (lvi == null)
            {
                return;
            }

            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                var listView = lvi.VisualParentSearch<ListView>();
                var mainModel = listView.DataContext as MainViewModel;
  
                // Focus is cleared from all right-menu items before the content switches.
                foreach (var item in listView.GetAllViewItems<ListViewItem>())
                {
                    item.ClearFocusFrom();
                }

                e.Handled = true;
                mainModel.SetContentCommand(lvi.Content);
                return;
            }

            // Left and Right are swallowed on right-menu items.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;
            }
        }

        private static void ListItem_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

            // Restores the header colour of a channels node's button once the node loses focus;
            // ListItem_PreviewGotKeyboardFocus sets the focused colour.
            if (e.OldFocus is ListViewItem lvi && IsChannelsNode(lvi.Content))
            {

                var button = lvi.VisualDownwardSearch<Button>();
                button.Foreground = System.Windows.Application.Current.FindResource("LeftMenuHeaderButtonForeground") as SolidColorBrush;
            }
        }

        private static void ListItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return or Space on a channels node opens it directly.
            if (sender is ListViewItem li && IsChannelsNode(li.DataContext))
            {
                if (e.Key == Key.Return || e.Key == Key.Space)
                {
                    var model = _loadedListView.DataContext as MainViewModel;
                    var dc = li.DataContext as MenuNodeModel;
                    model.SetContent(dc, false);
                    e.Handled = true;
                    return;
                }
            }

            // The sender is the item; Return on a right-menu item is left to ListItemRight_KeyDown.
            if (!((sender as ListViewItem)?.VisualParentSearch<ListView>() is ListView lv) || lv.Name == "RightMenuListView")
            {
                return;
            }

            if (e.Key == Key.Return || e.Key == Key.Right)
            {
                var listViewItem = e.Source as ListViewItem;
                if (listViewItem != null)
                {
                    lv.SelectedItem = listViewItem.Content;
                    e.Handled = true;
                }
            }
        }

        private static void ListItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Non-left presses on items are swallowed as well.
            if (e.ChangedButton != MouseButton.Left)
            {
                e.Handled = true;
                return;
            }

            if (!(e.Source is FrameworkElement source))
            {
                return;
            }

            // A click anywhere inside a channels node opens it, because its children inherit the
            // node as DataContext.
            if (IsChannelsNode(source.DataContext))
            {
                var model = _loadedListView.DataContext as MainViewModel;
                var dc = source.DataContext as MenuNodeModel;
                model.SetContent(dc, false);
                e.Handled = true;
                return;
            }
        }

        private static void ListItem_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

            // Focus filter. Right-menu items are left alone. Menu items accept focus, except Users
            // when focus comes from the access password or the access dialog. Channels nodes
            // accept focus and highlight their button. Everything else refuses it.
            if (e.NewFocus is ListViewItem li)
            {
                var listView = li.VisualParentSearch<ListView>();

                if (listView.Name == "RightMenuListView")
                {
                    return;
                }

                if (li.Content is MenuItemModel menuItem)
                {
                    if (menuItem.Content is UsersViewModel users &&
                        e.OldFocus is FrameworkElement ofe &&
                        (ofe.Name == "UserAccessPassword" || ofe.DataContext is AccessToModifyUsersDialogViewModel)
                    )
                    {
                        e.Handled = true;
                        return;
                    }
                    return;
                }

                if (IsChannelsNode(li.Content))
                {

                    var button = li.VisualDownwardSearch<Button>();
                    button.Foreground = System.Windows.Application.Current.FindResource("ButtonFlatFocused") as SolidColorBrush;
                    return;
                }

                // Refuses focus for every other list item.
                e.Handled = true;
            }

        }

        private static bool IsChannelsNode(object content)
        {
            var menuNode = content as MenuNodeModel;
            return menuNode != null && menuNode.Content is ConnectionChannelsBaseViewModel;
        }

    }
}
