using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Application.Core.Desktop.Behaviors
{
	/// <summary>
	/// Visual-tree searches and input helpers for the behaviours. A search never returns the
	/// element it starts from; with exactType it matches only elements of exactly type T, otherwise
	/// any T or subclass. Downward searches go depth first, in the order the tree is drawn.
	/// </summary>
	public static class BehaviorHelper
	{
		public class IndexedFrameworkElement
		{
			public int Index { get; set; }

			public FrameworkElement Element { get; set; }
		}

		public static T VisualDownwardSearch<T>(this DependencyObject element, bool exactType = false) where T : DependencyObject
		{
			return Descendants(element).FirstOrDefault(d => Matches<T>(d, exactType)) as T;
		}

		public static List<T> VisualChildrenSearch<T>(this DependencyObject element, bool exactType = false) where T : DependencyObject
		{
			return Descendants(element).Where(d => Matches<T>(d, exactType)).Cast<T>().ToList();
		}

		/// <summary>
		/// Each T below element, with its place among all elements below it, so that lists of
		/// different types can be merged in tree order.
		/// </summary>
		public static List<IndexedFrameworkElement> VisualChildrenSearchIndexed<T>(DependencyObject element) where T : FrameworkElement
		{
			return Descendants(element)
				.Select((d, index) => new IndexedFrameworkElement { Index = index, Element = d as T })
				.Where(e => e.Element != null)
				.ToList();
		}

		public static T VisualParentSearch<T>(this DependencyObject element, bool exactType = false) where T : DependencyObject
		{
			return Ancestors(element).FirstOrDefault(a => Matches<T>(a, exactType)) as T;
		}

		public static T VisualParentSearch<T>(this DependencyObject element, string name) where T : FrameworkElement
		{
			return Ancestors(element).OfType<T>().FirstOrDefault(a => a.Name == name);
		}

		/// <summary>
		/// The item containers of an items control by item index; an item without a generated
		/// container is null.
		/// </summary>
		public static List<T> GetAllViewItems<T>(this ItemsControl itemsControl) where T : DependencyObject
		{
			return Enumerable.Range(0, itemsControl.Items.Count)
				.Select(i => itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as T)
				.ToList();
		}

		/// <summary>
		/// Clicks the button as the user would: Click is raised and its command runs.
		/// </summary>
		public static void ActivateButton(Button button)
		{
			if (button == null || !button.IsEnabled)
			{
				return;
			}

			button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, button));
			if (button.Command != null && button.Command.CanExecute(button.CommandParameter))
			{
				button.Command.Execute(button.CommandParameter);
			}
		}

		/// <summary>
		/// Takes keyboard and logical focus away from the element and whatever inside it has them.
		/// </summary>
		public static void ClearFocusFrom(this UIElement element)
		{
			var scope = FocusManager.GetFocusScope(element);
			if (scope != null && FocusManager.GetFocusedElement(scope) is DependencyObject focused &&
				(focused == element || Ancestors(focused).Contains(element)))
			{
				FocusManager.SetFocusedElement(scope, null);
			}

			if (element.IsKeyboardFocusWithin)
			{
				Keyboard.ClearFocus();
			}
		}

		/// <summary>
		/// Presses and releases the mouse button on the element, with source as the events' source.
		/// </summary>
		public static void ClickElement(this UIElement element, object source, MouseButton button)
		{
			var events = button == MouseButton.Left
				? new[] { UIElement.PreviewMouseLeftButtonDownEvent, UIElement.MouseLeftButtonDownEvent, UIElement.PreviewMouseLeftButtonUpEvent, UIElement.MouseLeftButtonUpEvent }
				: button == MouseButton.Right
					? new[] { UIElement.PreviewMouseRightButtonDownEvent, UIElement.MouseRightButtonDownEvent, UIElement.PreviewMouseRightButtonUpEvent, UIElement.MouseRightButtonUpEvent }
					: new[] { Mouse.PreviewMouseDownEvent, Mouse.MouseDownEvent, Mouse.PreviewMouseUpEvent, Mouse.MouseUpEvent };

			foreach (var routedEvent in events)
			{
				element.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, button) { RoutedEvent = routedEvent, Source = source });
			}
		}

		private static bool Matches<T>(DependencyObject element, bool exactType)
		{
			return exactType ? element.GetType() == typeof(T) : element is T;
		}

		private static IEnumerable<DependencyObject> Descendants(DependencyObject element)
		{
			if (element == null)
			{
				yield break;
			}

			var count = element is Visual || element is Visual3D ? VisualTreeHelper.GetChildrenCount(element) : 0;
			for (var i = 0; i < count; i++)
			{
				var child = VisualTreeHelper.GetChild(element, i);
				yield return child;
				foreach (var descendant in Descendants(child))
				{
					yield return descendant;
				}
			}
		}

		/// <summary>
		/// Up the visual tree; where it ends (content elements, popup roots) the logical parent
		/// goes on.
		/// </summary>
		private static IEnumerable<DependencyObject> Ancestors(DependencyObject element)
		{
			var current = element;
			while (current != null)
			{
				var parent = current is Visual || current is Visual3D ? VisualTreeHelper.GetParent(current) : null;
				current = parent ?? LogicalTreeHelper.GetParent(current);
				if (current != null)
				{
					yield return current;
				}
			}
		}
	}
}
