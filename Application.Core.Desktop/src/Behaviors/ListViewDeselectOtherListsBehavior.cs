using System.Windows;
using System.Windows.Controls;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// Clears a list item's selection when keyboard focus leaves it for another list or control,
    /// with the exceptions below.
    /// </summary>
    public class ListViewDeselectOtherListsBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ListViewDeselectOtherListsBehavior), 
            new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        private static void EnabledPropertyChangedCallback(
            DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not ListView listView)
                return;

            listView.PreviewLostKeyboardFocus += (s, e) =>
            {
                try
                {
                    var newFocus = e.NewFocus;
                    // Only items whose DataContext is not a BaseViewModel are handled.
                    if ((e.OldFocus as ListViewItem) is not { DataContext: not BaseViewModel } item)
                        return;


                    if ((newFocus as FrameworkElement) is not { } focusedControl)
                        return;

                    switch (focusedControl)
                    {
                        // When focus moves into a dialog window, the item stays selected. Handling
                        // the event cancels the focus change.
                        case { DataContext: IDialogWindow }:
                            item.IsSelected = true;
                            e.Handled = true;
                            return;
                        // A button whose DataContext has the same type as the list's keeps the
                        // selection. A null DataContext throws here, and the catch leaves the
                        // selection as it was.
                        case Button when listView.DataContext.GetType() == focusedControl.DataContext.GetType():
                            item.IsSelected = true;
                            return;
                        // Focus moving to a non-item control, or to an item bound to
                        // ListItemModel, clears the selection. Other list items leave it selected.
                        case not ListViewItem:
                        case ListViewItem { DataContext: ListItemModel }:
                            item.IsSelected = false;
                            break;
                    }
                }
                catch
                {
                }
            };

            listView.GotKeyboardFocus += (s, e) =>
            {
                try
                {
                    // Runs only when focus moves from one ListViewItem to another.
                    if ((e.NewFocus as ListViewItem) is not { } newFocused)
                        return;

                    if ((e.OldFocus as ListViewItem) is not { } oldFocused)
                        return;

                    switch (oldFocused)
                    {
                        // Items bound to MenuItemModel never lose their selection here.
                        case { DataContext: MenuItemModel }:
                            return;
                        // A non-view-model item is deselected when focus goes to an item with a
                        // different model type, or to an item bound to a view model.
                        case { DataContext: not BaseViewModel } when newFocused.DataContext is not BaseViewModel &&
                            oldFocused.DataContext.GetType() != newFocused.DataContext.GetType():
                        case { DataContext: not BaseViewModel } when newFocused.DataContext is BaseViewModel &&
                            oldFocused.DataContext is not MenuItemModel:
                            oldFocused.IsSelected = false;
                            break;
                    }
                }
                catch 
                {
                }
            };
        }

    }
}
