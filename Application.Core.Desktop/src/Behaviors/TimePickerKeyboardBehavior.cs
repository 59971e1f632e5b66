using MaterialDesignThemes.Wpf;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Application.Core.Desktop.Behaviors
{
	public class TimePickerKeyboardBehavior: DependencyObject
	{
		public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(TimePickerKeyboardBehavior),
			new UIPropertyMetadata(false, EnabledPropertyChangedCallback));
		/// <summary>
		/// This field is shared by all pickers and holds the picker whose input is being handled. Both format
		/// properties and the input limits read it.
		/// </summary>
		private static TimePicker? timePicker;
		
		public static bool GetEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnabledProperty);
		}

		public static void SetEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(EnabledProperty, value);
		}

		private static string AllowedPasteFormat
		{
			get
			{
				if(timePicker == null || timePicker.WithSeconds == true)
				{
					return (@"[0-9]{1,2}:[0-9]{1,2}:[0-9]{0,2}");
				}
				else
				{
					return (@"[0-9]{1,2}:[0-9]{1,2}");
				}
			}
		}
		
		
		private static string DateTimeParseFormat
		{
			get
			{
				if (timePicker == null || timePicker.WithSeconds == true)
				{
					return "HH:mm:ss";
				}
				else
				{
					return "HH:mm";
				}
			}
		}

		private static void EnabledPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			if (!(dependencyObject is TimePicker)) return;

			timePicker = dependencyObject as TimePicker;

			DataObject.RemovePastingHandler(dependencyObject, OnPaste);
			timePicker!.PreviewTextInput -= OnPreviewTextInput;
			if (!(bool)dependencyPropertyChangedEventArgs.NewValue) return;

			DataObject.AddPastingHandler(dependencyObject, OnPaste);

			timePicker!.PreviewTextInput += OnPreviewTextInput;
		}

		private static void OnPreviewTextInput(object s, TextCompositionEventArgs e)
		{
				timePicker = (TimePicker)s;
				var child = e.OriginalSource as TextBox;
				if (child == null)
					return;
				
				// Only one digit or ':' is accepted per input event. Text input longer than one
				// character is rejected.
				if (e.Text.Length == 1)
				{
					if (char.IsDigit(e.Text[0]) || e.Text[0] == ':')
					{
						string newString = child.Text.Remove(child.SelectionStart, child.SelectionLength).Insert(child.SelectionStart, e.Text);

						// These are the highest allowed counts. Without seconds, "12:34" already
						// has 4 digits, so a fifth digit is refused. With seconds the limit is 6
						// digits and 2 colons.
						var SymbolIndex = timePicker.WithSeconds ? 2 : 1;
						var DigitIndex = timePicker.WithSeconds ? 6 : 4;

						// số kí tự không cho nhập
						if (
						newString.Count(char.IsDigit) > DigitIndex
						||
						newString.Count(c => c == ':') > SymbolIndex)
						{
							e.Handled = true;
							return;
						}
						// Allow inputing
					}
					else
					{
						e.Handled = true;
						return;
					}
				}
				else
				{
					e.Handled = true;
					return;
				}
		}
		
		private static void OnPaste(object sender, DataObjectPastingEventArgs e)
		{
			var child = e.OriginalSource as TextBox;
			if (child != null)
			{
				timePicker = sender as TimePicker ?? timePicker;
				try
				{
					if (e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
					{
						string? text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
						// The pattern is not anchored, so it must match exactly once somewhere in
						// the text. The text is then parsed with the current culture and rewritten
						// in the picker's format. For example, "9:05" pasted into a picker without
						// seconds becomes "09:05".
						if (Regex.Matches(text, AllowedPasteFormat).Count == 1 && DateTime.TryParse(text, out DateTime result))
						{
							var convertedText = result.ToString(DateTimeParseFormat);
							child.Text = convertedText;
						}
					}
				}
				catch (Exception ex)
				{
				}
				finally
				{
					// The default paste is always cancelled, so text changes only through the
					// assignment above. Text that does not match the pattern or cannot be parsed
					// leaves the field unchanged.
					e.CancelCommand();
				}
			}
		}
	}
}
