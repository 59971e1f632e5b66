using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Application.Core.MvvmApp.Models;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// A horizontal bar split into StepItems: each step takes the share of the width that its
	/// Length has of all lengths (a negative length counts as none).
	/// </summary>
	public class ValueBar : FrameworkElement
	{
		public static readonly DependencyProperty StepItemsProperty = DependencyProperty.Register(
			nameof(StepItems), typeof(IEnumerable<ValueBarStep>), typeof(ValueBar),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		public IEnumerable<ValueBarStep> StepItems
		{
			get => (IEnumerable<ValueBarStep>)GetValue(StepItemsProperty);
			set => SetValue(StepItemsProperty, value);
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			var steps = StepItems?.OrderBy(s => s.Index).ToList() ?? new List<ValueBarStep>();
			double total = steps.Sum(s => Math.Max(s.Length, 0));
			if (total <= 0)
			{
				return;
			}

			var left = 0.0;
			foreach (var step in steps)
			{
				var width = ActualWidth * Math.Max(step.Length, 0) / total;
				var color = step.ColorData?.Length == 4 ? Color.FromArgb(step.ColorData[0], step.ColorData[1], step.ColorData[2], step.ColorData[3]) : Colors.Transparent;
				drawingContext.DrawRectangle(new SolidColorBrush(color), null, new Rect(left, 0, width, ActualHeight));
				left += width;
			}
		}
	}
}
