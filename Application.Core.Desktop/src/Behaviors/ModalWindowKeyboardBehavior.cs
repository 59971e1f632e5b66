using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application.Core.Desktop.Controls;

// ReSharper disable once CheckNamespace
namespace Application.Core.Desktop.Behaviors
{
	/// <summary>
	/// Attached behavior for dialog roots: when the dialog's Grid loads, keyboard focus goes to its
	/// first text or password field.
	/// </summary>
	public class ModalWindowKeyboardBehavior : DependencyObject
	{
		public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ModalWindowKeyboardBehavior),
			new UIPropertyMetadata(false, EnabledPropertyChangedCallback));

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
			if (!(dependencyObject is Grid window))
			{
				return;
			}
			// The work waits for Loaded because the child text and password boxes are not in the
			// visual tree before then. Only a Grid is handled; any other element is ignored.
			window.Loaded += (s, e) =>
			{
				List<BehaviorHelper.IndexedFrameworkElement> passwordBoxElementsIndexed = BehaviorHelper.VisualChildrenSearchIndexed<PasswordBox>(window);
				List<BehaviorHelper.IndexedFrameworkElement> textBoxElementsIndexed = BehaviorHelper.VisualChildrenSearchIndexed<TextBox>(window);

				// join password and textbox with indexes
				var allsElements = new List<BehaviorHelper.IndexedFrameworkElement>();
				allsElements.AddRange(passwordBoxElementsIndexed);
				allsElements.AddRange(textBoxElementsIndexed);

				// Select only those whose templated parent is a TextControlBase or none
				allsElements =
					allsElements.OrderBy(el => el.Index).
						Where(el => el.Element.TemplatedParent is TextControlBase || el.Element.TemplatedParent == null).
						ToList();

				if (allsElements.Count > 0)
				{
					FrameworkElement firstElement = allsElements.First().Element;
					// Sets logical focus within the dialog's focus scope as well as keyboard
					// focus, so focus comes back to this field when the scope is re-entered.
					FocusManager.SetFocusedElement(window, firstElement);
					Keyboard.Focus(firstElement);
				}
				else
				{
					// With no field to focus, the grid takes keyboard focus so that key input
					// still goes to the dialog.
					window.Focus();
					Keyboard.Focus(window);
				}
			};
		}
	}
}
