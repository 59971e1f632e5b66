using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using Application.Core.MvvmApp.Models.ListModels;

// ReSharper disable once CheckNamespace
namespace Application.Core.Desktop.Behaviors
{
	public partial class NumericItemFixValueBehavior : Behavior<TextBox>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			// All three handlers run on every focus loss. Each one returns early unless the text
			// box's parent data context is its own model type.
			AssociatedObject.LostKeyboardFocus += OnLostKeyboardFocusNumeric;
			AssociatedObject.LostKeyboardFocus += OnLostKeyboardFocusSlider;
			AssociatedObject.LostKeyboardFocus += OnLostKeyboardFocusSliderFloating;
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			AssociatedObject.LostKeyboardFocus -= OnLostKeyboardFocusNumeric;
			AssociatedObject.LostKeyboardFocus -= OnLostKeyboardFocusSlider;
			AssociatedObject.LostKeyboardFocus -= OnLostKeyboardFocusSliderFloating;
		}

		private void OnLostKeyboardFocusNumeric(object sender, RoutedEventArgs e)
		{
			// The check uses e.Source, the text box that lost focus, and the model found on the
			// nearest NumericItem above it.
			if (!(e.Source is TextBox textBox) ||
					!(BehaviorHelper.VisualParentSearch<Controls.NumericItem>(textBox)?.DataContext is NumericListItemModel numeric))
			{
				return;
			}

			FixValueForLong(numeric, textBox);
		}

		private void OnLostKeyboardFocusSlider(object sender, RoutedEventArgs e)
		{
			if (!(e.Source is TextBox textBox) ||
					!(BehaviorHelper.VisualParentSearch<Grid>(textBox)?.DataContext is SliderListItemModel slider))
			{
				return;
			}

			// Range models are tested first so that they get the ranged fix instead of the plain
			// long fix.
			if (slider is RangeSliderListItemModel rangeSliderListItemModel)
			{
				FixValueForRangedLong(rangeSliderListItemModel, textBox);
				return;
			}

			FixValueForLong(slider, textBox);
		}

		private void OnLostKeyboardFocusSliderFloating(object sender, RoutedEventArgs e)
		{
			if (!(e.Source is TextBox textBox) ||
					!(BehaviorHelper.VisualParentSearch<Grid>(textBox)?.DataContext is SliderFloatingListItemModel slider))
			{
				return;
			}

			// Range floating sliders are also checked before the plain floating fix.
			if (slider is RangeSliderFloatingListItemModel rangeSliderFloatingListItemModel)
			{
				FixValueForRangedFloating(rangeSliderFloatingListItemModel, textBox);
				return;
			}

			FixValueForFloating(slider, textBox);
		}

		private bool IsValidLong(string newText)
		{
			return Core.Utils.Functions.IsOnlyDigits(newText);
		}

		/// <summary>
		/// The decimals count is passed on to IsFloatingNumber, and result holds whatever text that
		/// helper returns.
		/// </summary>
		private bool IsValidFloating(string newText, int decimals, out string result)
		{
			return Core.Utils.Functions.IsFloatingNumber(newText, out result, decimals);
		}
	}
}
