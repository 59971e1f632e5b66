using Application.Core.MvvmApp.Models.MenuModels;
using VALNOTEC.Config.Two.Desktop.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace VALNOTEC.Config.Two.Desktop.Behaviors
{
	/// <summary>
	/// Attached behavior for a Window whose Content is a MainView. Ctrl+Tab walks the left menu,
	/// and left Alt toggles focus into and out of the right menu.
	/// </summary>
	public class WindowMenuTabNavigationBehavior : DependencyObject
	{
		public static readonly DependencyProperty EnabledProperty =
			DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(WindowMenuTabNavigationBehavior),
				new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

		public static bool GetEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnabledProperty);
		}

		public static void SetEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(EnabledProperty, value);
		}

		/// <summary>
		/// Static, so it is shared by every window. It holds the element focused before Alt moved
		/// focus into the right menu; null means that focus is not parked there.
		/// </summary>
		private static IInputElement lastFocus = null;

		private static void RightMenu_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var rightMenu = (Selector)sender;
			if (!rightMenu.IsKeyboardFocusWithin)
			{
				lastFocus = null;
				rightMenu.SelectedItem = null;
			}
		}

		private static void RightMenuItem_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var rightMenu = ItemsControl.ItemsControlFromItemContainer((DependencyObject)sender) as Selector;
			if (rightMenu == null)
			{
				return;
			}
			if (!rightMenu.IsKeyboardFocusWithin)
			{
				lastFocus = null;
			}
			rightMenu.SelectedItem = null;
		}

		private static void EnabledPropertyChangedCallback(DependencyObject dependencyObject,
			DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var window = dependencyObject as Window;

			if (window == null)
			{
				return;
			}

			// PreviewKeyDown lets the window see Ctrl+Tab before the focused control does.
			window.PreviewKeyDown += (s, e) =>
			{
				if (e.Key == Key.Tab && e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control))
				{
					var leftMenu = ((window.Content as MainView).LeftMenuListView);

					bool foundCurrent = false;

					ListViewItem lastItem = null;

					// Only realized, focusable containers with a MenuItemBaseModel count. The
					// current item is the selected one when focus is outside the list, otherwise
					// the focused one. lastItem trails one eligible item behind it, for Shift.
					foreach (var item in leftMenu.Items)
					{
						var li = leftMenu.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;

						if (li != null)
						{
							var m = item as MenuItemBaseModel;

							if (li.Focusable && m != null)
							{
								if (foundCurrent)
								{
									if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
									{
										// The current item is the first eligible one, so Shift
										// wraps to the last item.
										if(lastItem == null)
										{
											lastItem = leftMenu.ItemContainerGenerator.ContainerFromItem(leftMenu.Items.OfType<object>().Last()) as ListViewItem;
										}

										lastItem.Focus();

										// Group entries take focus but are never selected.
										if ((lastItem.DataContext as MenuItemBaseModel).Type != MenuItemType.Group)
										{
											lastItem.IsSelected = true;
										}
									}
									else
									{
										li.Focus();

										if (m.Type != MenuItemType.Group)
										{
											li.IsSelected = true;
										}
									}

									e.Handled = true;
									return;
								}
								else if (li.IsSelected && !leftMenu.IsKeyboardFocusWithin)
								{
									foundCurrent = true;
								}
								else if (li.IsFocused)
								{
									foundCurrent = true;
								}
								else
								{
									lastItem = li;
								}
							}
						}
					}

					// The current item was the last eligible one. Shift still steps back, and
					// forward wraps to the item at index 1.
					if (foundCurrent)
					{
						if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
						{
							if (lastItem == null)
							{
								lastItem = leftMenu.ItemContainerGenerator.ContainerFromItem(leftMenu.Items.OfType<object>().Last()) as ListViewItem;
							}

							lastItem.Focus();

							if ((lastItem.DataContext as MenuItemBaseModel).Type != MenuItemType.Group)
							{
								lastItem.IsSelected = true;
							}

							e.Handled = true;
							return;
						}

						lastItem = leftMenu.ItemContainerGenerator.ContainerFromItem(leftMenu.Items.OfType<object>().ElementAt(1)) as ListViewItem;
						lastItem.Focus();
						if ((lastItem.DataContext as MenuItemBaseModel).Type != MenuItemType.Group)
						{
							lastItem.IsSelected = true;
						}
						e.Handled = true;
					}
				}
			};

			// WPF reports a lone Alt as Key.System, with the real key in SystemKey.
			window.KeyUp += (s, e) =>
			{
				if(e.SystemKey == Key.LeftAlt && e.Key == Key.System)
				{
					var rightMenu = ((window.Content as MainView).RightMenuListView);
					//If focus hidden reset
					rightMenu.LostKeyboardFocus -= RightMenu_LostKeyboardFocus;
					rightMenu.LostKeyboardFocus += RightMenu_LostKeyboardFocus;

					// The first Alt stores the prior focus and focuses the first eligible
					// right-menu item. The next Alt restores that focus and clears the selection.
					if (lastFocus == null)
					{
						if (!rightMenu.IsKeyboardFocusWithin)
						{
							lastFocus = Keyboard.FocusedElement;
						}

						foreach (var item in rightMenu.Items)
						{
							var li = rightMenu.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;

							if (li != null)
							{
								var m = item as MenuItemBaseModel;

								if (li.Focusable && m != null)
								{
									li.Focus();
									li.IsSelected = true;
									Keyboard.Focus(li);
									li.LostKeyboardFocus -= RightMenuItem_LostKeyboardFocus;
									li.LostKeyboardFocus += RightMenuItem_LostKeyboardFocus;
									break;
								}
							}
						}
					}
					else
					{
						Keyboard.Focus(lastFocus);
						lastFocus = null;
						rightMenu.SelectedItem = null;
					}
				}
			};
		}
	}
}
