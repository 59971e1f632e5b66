using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Desktop.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.ViewModels;

// ReSharper disable once CheckNamespace
namespace Application.Core.Desktop.Behaviors
{
	/// <summary>
	/// Keeps exactly one selected search result while the user moves between the result lists, the
	/// items and the search field by keyboard.
	/// </summary>
	public class SearchResultsKeyboardBehavior : DependencyObject
	{
		public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(SearchResultsKeyboardBehavior),
			new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

		private static IMvxMessenger _messenger;

		public static bool GetEnabled(DependencyObject obj)
		{
			return (bool) obj.GetValue(EnabledProperty);
		}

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

			// The messenger is static and is resolved again each time the property changes. It is
			// used for the Escape message.
			_messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

			listView.PreviewLostKeyboardFocus -= ListView_PreviewLostKeyboardFocus;
			listView.GotKeyboardFocus -= ListView_GotKeyboardFocus;
			if ((bool) dependencyPropertyChangedEventArgs.NewValue)
			{
				listView.PreviewLostKeyboardFocus += ListView_PreviewLostKeyboardFocus;
				listView.GotKeyboardFocus += ListView_GotKeyboardFocus;
			}
		}

		private static void ListView_PreviewLostKeyboardFocus(object s, KeyboardFocusChangedEventArgs e)
		{
				try
				{
					if (e.OldFocus is ListViewItem oldListItem)
					{
						if (e.NewFocus is ListViewItem newListItem)
						{
							if (oldListItem.DataContext is SearchedElement)
							{
								// When switching over lists in search area
								ListView newListParent = BehaviorHelper.VisualParentSearch<ListView>(newListItem, false);
								ListView oldListParent = BehaviorHelper.VisualParentSearch<ListView>(oldListItem, false);
								// When focus moves from one result list to another, the old item
								// is deselected and its KeyUp handler removed, so only the focused
								// list keeps a selection and responds to keys.
								if (newListParent != null && oldListParent != null && newListParent.DataContext != oldListParent.DataContext)
								{
									oldListItem.IsSelected = false;
									oldListItem.KeyUp -= SelectedItem_KeyUp;
								}
							}
						}
						else if (e.NewFocus is TextBox tb && tb.Name == "SearchField")
						{
							// When focus returns to SearchField, the last item stays selected.
							oldListItem.IsSelected = true;
						}
					}
				}
				catch
				{
					// ignore
				}
		}

		private static void ListView_GotKeyboardFocus(object s, KeyboardFocusChangedEventArgs e)
		{
				try
				{
					// Each item that gets focus is selected and wired for KeyUp. Exceptions in
					// both handlers are swallowed.
					if (e.NewFocus is ListViewItem contLv)
					{
						contLv.IsSelected = true;
						contLv.KeyUp -= SelectedItem_KeyUp;
						contLv.KeyUp += SelectedItem_KeyUp;
					}
				}
				catch
				{
					// ignore
				}
		}

		private static void SelectedItem_KeyUp(object sender, KeyEventArgs e)
		{
			if (!(e.Source is ListViewItem item))
			{
				return;
			}

			if (e.Key == Key.Space || e.Key == Key.Return)
			{
				var scrollViewer = BehaviorHelper.VisualParentSearch<ScrollViewer>(item, false);
				// The SearchViewModel is taken from the data context of the enclosing
				// ScrollViewer, not from the list itself.
				if (scrollViewer?.DataContext is SearchViewModel searchViewModel)
				{
					searchViewModel.NavigateToSelectedItemCommand(item.DataContext as SearchedElement);
				}
			}

			if (e.Key == Key.Escape)
			{
				// go back to search field
				_messenger.Publish(new ClearSearchResultsMessage(e.Source));
			}
		}
	}
}
