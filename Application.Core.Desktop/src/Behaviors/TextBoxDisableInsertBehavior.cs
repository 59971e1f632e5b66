using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Application.Core.Desktop.Behaviors
{
	/// <summary>
	/// Insert switches WPF text input into overwrite mode. Blocking it keeps typing in insert mode.
	/// </summary>
	public static class TextBoxDisableInsertBehavior
	{
		public static readonly DependencyProperty DisableInsertProperty = DependencyProperty.RegisterAttached("DisableInsert", typeof(bool), typeof(TextBoxDisableInsertBehavior),
			new PropertyMetadata(false, OnDisableInsertChanged));

		public static bool GetDisableInsert(DependencyObject obj)
		{
			return (bool) obj.GetValue(DisableInsertProperty);
		}

		public static void SetDisableInsert(DependencyObject obj, bool value)
		{
			obj.SetValue(DisableInsertProperty, value);
		}

		/// <summary>
		/// Handlers are added on true and removed on false. The callback runs only when the value
		/// changes, so a handler is never added twice.
		/// </summary>
		private static void OnDisableInsertChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is TextBox textBox)
			{
				if ((bool) e.NewValue)
				{
					textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
				}
				else
				{
					textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
				}
			}

			if (d is PasswordBox passwordBox)
			{
				if ((bool) e.NewValue)
				{
					passwordBox.PreviewKeyDown += TextBox_PreviewKeyDown;
				}
				else
				{
					passwordBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
				}
			}
		}

		private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Check if the pressed key is the insert key
			if (e.Key == Key.Insert && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				// Mark the event as handled to prevent the default behavior
				e.Handled = true;
			}
		}
	}
}
