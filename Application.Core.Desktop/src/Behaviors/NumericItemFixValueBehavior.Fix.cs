using System;
using System.Globalization;
using System.Windows.Controls;
using Application.Core.MvvmApp.Models.ListModels;

// ReSharper disable once CheckNamespace
namespace Application.Core.Desktop.Behaviors
{
	/// <summary>
	/// The fixes: text that is no number of the model's kind puts the model's value back in the box;
	/// a number outside the allowed range is set to the nearest bound. In a range model, a box bound
	/// to LowerValue edits the lower end (up to Value), any other the upper end (down to LowerValue).
	/// </summary>
	public partial class NumericItemFixValueBehavior
	{
		private void FixValueForLong(NumericListItemModel numeric, TextBox textBox)
		{
			numeric.ObservableValue = FixLong(textBox, (long)numeric.Value, numeric.Min, numeric.Max);
		}

		private void FixValueForLong(SliderListItemModel slider, TextBox textBox)
		{
			slider.Value = FixLong(textBox, slider.Value, slider.Min, slider.Max);
		}

		private void FixValueForRangedLong(RangeSliderListItemModel slider, TextBox textBox)
		{
			if (IsLowerValueBox(textBox))
			{
				slider.LowerValue = FixLong(textBox, slider.LowerValue, slider.Min, slider.Value);
				return;
			}

			slider.Value = FixLong(textBox, slider.Value, slider.LowerValue, slider.Max);
		}

		/// <summary>
		/// As many decimals as the tick frequency has.
		/// </summary>
		private void FixValueForFloating(SliderFloatingListItemModel slider, TextBox textBox)
		{
			var decimals = Math.Max(0, -(int)Math.Floor(Math.Log10(slider.TickFrequency > 0 ? slider.TickFrequency : 1) + 1e-9));
			slider.Value = FixFloating(textBox, slider.Value, slider.Min, slider.Max, decimals);
		}

		private void FixValueForRangedFloating(RangeSliderFloatingListItemModel slider, TextBox textBox)
		{
			if (IsLowerValueBox(textBox))
			{
				slider.LowerValue = FixFloating(textBox, slider.LowerValue, slider.Min, slider.Value, slider.Decimals);
				return;
			}

			slider.Value = FixFloating(textBox, slider.Value, slider.LowerValue, slider.Max, slider.Decimals);
		}

		private long FixLong(TextBox textBox, long current, long min, long max)
		{
			var value = IsValidLong(textBox.Text) && long.TryParse(textBox.Text, NumberStyles.None, CultureInfo.InvariantCulture, out var typed)
				? Math.Min(Math.Max(typed, min), max)
				: current;
			textBox.Text = value.ToString(CultureInfo.InvariantCulture);
			return value;
		}

		private double FixFloating(TextBox textBox, double current, double min, double max, int decimals)
		{
			var value = IsValidFloating(textBox.Text, decimals, out var text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var typed)
				? Math.Min(Math.Max(typed, min), max)
				: current;
			value = Math.Round(value, decimals);
			textBox.Text = value.ToString("F" + decimals, CultureInfo.InvariantCulture);
			return value;
		}

		private static bool IsLowerValueBox(TextBox textBox)
		{
			return textBox.GetBindingExpression(TextBox.TextProperty)?.ParentBinding.Path?.Path == nameof(RangeSliderListItemModel.LowerValue);
		}
	}
}
