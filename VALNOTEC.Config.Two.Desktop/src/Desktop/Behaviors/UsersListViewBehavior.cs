using Application.Core.Desktop.Behaviors;
using Application.Core.Desktop.Controls;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VALNOTEC.Config.Two.Desktop.Behaviors
{
    /// <summary>
    /// Moves keyboard focus between the administrator and user lists.
    /// </summary>
    public class UsersListViewBehavior : DependencyObject
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(UsersListViewBehavior), new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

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
            if (!(dependencyObject is ListView listView))
            {
                return;
            }
            // When focus moves from a button in a user or admin context onto a list item, it is
            // redirected to the first item of the opposite list.
            listView.PreviewGotKeyboardFocus += (s, e) =>
            {
                // Set just before the programmatic focus below, so the focus change it raises is
                // not redirected again.
                if (skipNextFocus)
                {
                    skipNextFocus = false;
                    return;
                }

                if (e.NewFocus is ListViewItem newItem && e.OldFocus is Button button)
                {
                    var isUser = IsFocusingFromUserContext(button.DataContext);
                    var isAdmin = IsFocusingFromAdminContext(button.DataContext);
                    if (!isUser && !isAdmin)
                    {
                        return;
                    }

                    try
                    {
                        var container = listView.VisualParentSearch<FrameworkElement>("MainElements");
                        var viewModel = container.VisualChildrenSearch<ScrollViewer>(false).First().DataContext as UsersViewModel;
                        var targetUsers = isUser ? viewModel.AdminViewModels.OfType<UserBaseViewModel>() : viewModel.UserViewModels.OfType<UserBaseViewModel>();
                        // If the opposite list is empty, selection and focus stay as they are.
                        if (!targetUsers.Any())
                        {
                            return;
                        }

                        ItemsControl listToFocus;
                        if (!isUser)
                        {
                            listToFocus = container.VisualDownwardSearch<ExtendedListView>(false);
                        }
                        else
                        {
                            listToFocus = container.VisualDownwardSearch<ListView>(true);
                        }
                        var targetItem = listToFocus.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem;
                        if (targetItem == null)
                        {
                            return;
                        }

                        // Exactly one list ends up selected at index 0 and the other at -1.
                        viewModel.SelectedIndexAdmin = isUser ? 0 : -1;
                        viewModel.SelectedIndexUser = isUser ? -1 : 0;
                        
                        viewModel.SelectedUser = targetUsers.FirstOrDefault();
                        skipNextFocus = true;
                        Keyboard.Focus(targetItem);
                        targetItem.Focus();
                        // A simulated left click on the target makes it behave as if chosen by
                        // mouse.
                        targetItem.ClickElement(e.Source, MouseButton.Left);
                        e.Handled = true;
                    }
                    catch
                    {
                        skipNextFocus = false;

                    }
                }
            };

            listView.PreviewKeyDown += (s, e) =>
            {
                // Tab without Shift in the admin list jumps to the first TextBox of the user
                // column.
                if (listView.Name.ToLower() == "adminlistview" && e.Key == Key.Tab && !e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    var container = listView.VisualParentSearch<FrameworkElement>("MainElements");
                    var children = container.VisualChildrenSearch<ContentControl>(false);
                    try
                    {
                        var userView = children.First((el) => el.Name == "UserViewRightColumn").VisualDownwardSearch<ListView>();
                        userView.VisualChildrenSearch<ListViewItem>();
                        var userNameTextBox = userView.VisualDownwardSearch<TextBox>();
                        // Focus goes first to the templated TextItem and then to the TextBox
                        // inside it.
                        var textItem = userNameTextBox.TemplatedParent as TextItem;
                        if (textItem == null)
                        {
                            return;
                        }
                        Keyboard.ClearFocus();
                        textItem.Focus();
                        Keyboard.Focus(textItem);

                        userNameTextBox.Focus();
                        Keyboard.Focus(userNameTextBox);

                        // Caret at the start, and existing text selected so typing replaces it.
                        userNameTextBox.CaretIndex = 0;
                        if (userNameTextBox.Text.Length > 0)
                            userNameTextBox.SelectAll();
                        e.Handled = true;
                    }
                    catch
                    {

                    }
                }
            };
        }
        static bool skipNextFocus = false;

        private static bool IsFocusingFromUserContext(object context)
        {
            // Observable items are sorted by their User's Category: Admin counts as admin, any
            // other category as user.
            return context is UserViewModel || (context is UserAssignableDeviceObservable observable && observable.User.Category != Application.Core.Domain.Users.UserCategoryType.Admin);
        }

        private static bool IsFocusingFromAdminContext(object context)
        {
            return context is AdminViewModel || (context is UserAssignableDeviceObservable observable && observable.User.Category == Application.Core.Domain.Users.UserCategoryType.Admin);
        }
    }
}
