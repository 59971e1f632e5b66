using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;

// ReSharper disable once CheckNamespace
namespace Application.Core.Desktop.Behaviors
{
	/// <summary>
	/// Checks password and text items when they lose focus. A value that fails the item's regex
	/// action goes back to LastProperValue and ValueRestored is raised.
	/// </summary>
	public class PasswordValidateRestoreBehavior : Behavior<FrameworkElement>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
			AssociatedObject.PreviewLostKeyboardFocus += OnLostKeyboardFocus;
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Source is TextBox || e.Source is PasswordBox)
			{
				// Return is handled as a focus loss with NewFocus null, so validation runs and
				// focus stays where it is. The null new context differs from the item's context,
				// so the value counts as changed.
				if (e.Key == Key.Return)
				{
					var eventArg = new KeyboardFocusChangedEventArgs(e.KeyboardDevice, 0, e.Source as IInputElement, null)
					{
						RoutedEvent = UIElement.PreviewLostKeyboardFocusEvent,
						Source = e.Source
					};
					OnLostKeyboardFocus(sender, eventArg);
				}
			}
		}

		private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var textValueChanged = true;

			var textBox = e.Source as TextBox;
			var passwordBox = e.Source as PasswordBox;

			PasswordTextListItemModel textItemStringModel =
					BehaviorHelper.VisualParentSearch<Controls.TextItemPassword>(textBox)?.DataContext as PasswordTextListItemModel;
			PasswordTextListItemModel passwordItemStringModel =
					BehaviorHelper.VisualParentSearch<Controls.TextItemPassword>(passwordBox)?.DataContext as PasswordTextListItemModel;

			var oldFocus = e.OldFocus as FrameworkElement;
			var newFocus = e.NewFocus as FrameworkElement;

			// no restore - going same element view by had lost or gained keyboard focus - or other element on different lists
			if (newFocus?.DataContext == oldFocus?.DataContext)
			{
				textValueChanged = false;
			}
			else if (oldFocus is CheckBox && oldFocus.DataContext is PasswordTextListItemModel)
			{
				textBox = BehaviorHelper.VisualDownwardSearch<TextBox>(oldFocus.Parent);
				passwordBox = BehaviorHelper.VisualDownwardSearch<PasswordBox>(oldFocus.Parent);

				textItemStringModel = BehaviorHelper.VisualParentSearch<Controls.TextItemPassword>(oldFocus)?.DataContext as PasswordTextListItemModel;
				passwordItemStringModel = BehaviorHelper.VisualParentSearch<Controls.TextItemPassword>(oldFocus)?.DataContext as PasswordTextListItemModel;
			}

			var isRestored = false;

			if (textItemStringModel != null && textBox != null)
			{
				var txtValRegexAction = textItemStringModel.ValueRegexAction;

				if (textValueChanged)
				{
					// Validate Regex Action - as inside model version setter
					var resultTextBox = txtValRegexAction.Invoke(textBox.Text);

					if (!resultTextBox)
					{
						textItemStringModel.SetAnyValue(textItemStringModel.LastProperValue);
						textBox.Text = textItemStringModel.Value;
						isRestored = true;
					}
					else
					{
						textItemStringModel.Value = textItemStringModel.Value;
					}
				}
				else
				{
					// e.g. search navigation
					textItemStringModel.SetAnyValue(textBox.Text);
				}
			}

			if (passwordItemStringModel != null && passwordBox != null)
			{
				var pswValRegexAction = passwordItemStringModel.ValueRegexAction;

				if (textValueChanged)
				{
					var resultPasswordBox = pswValRegexAction.Invoke(passwordBox.Password);

					if (!resultPasswordBox)
					{
						passwordItemStringModel.SetAnyValue(passwordItemStringModel.LastProperValue);
						passwordBox.Password = passwordItemStringModel.LastProperValue;
						isRestored = true;
					}
					else
					{
						passwordItemStringModel.Value = passwordBox.Password;
					}
				}
				else
				{
					// e.g. search navigation
					passwordItemStringModel.SetAnyValue(passwordBox.Password);
				}
			}

			// SkipNextErrorInfo is a one-shot flag: one restore notice is skipped and the flag is
			// cleared.
			if (isRestored)
			{
				if (ValidatorAssistant.SkipNextErrorInfo)
				{
					ValidatorAssistant.SkipNextErrorInfo = false;
					return;
				}

				if (ValidatorAssistant.FocusedOnSavingItem?.Invoke(newFocus?.DataContext) == true)
				{
					object newElFocusTag = newFocus?.Tag;
					// When focus goes to a "shortcut"-tagged element on the saving item, the
					// restore notice is deferred. It is stored in LastSkippedAction and the flag
					// is set so that the next restore is silent.
					if (newElFocusTag as string == "shortcut")
					{
						var confirmAction = textItemStringModel?.ValueRestored;
						if (confirmAction == null)
						{
							confirmAction = passwordItemStringModel?.ValueRestored;
						}

						ValidatorAssistant.LastSkippedAction = confirmAction;
						ValidatorAssistant.SkipNextErrorInfo = true;
						return;
					}
				}

				// The else-if means ValueRestored fires only once, even when both variables hold
				// the same item.
				if (textItemStringModel != null)
				{
					textItemStringModel.ValueRestored?.Invoke();
				}
				else if (passwordItemStringModel != null)
				{
					passwordItemStringModel.ValueRestored?.Invoke();
				}
			}
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
			AssociatedObject.PreviewLostKeyboardFocus -= OnLostKeyboardFocus;
		}
	}
}
