using System;
using VALNOTEC.Config.Two.Desktop.Models;
using NLog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Application.Core.Desktop.Utils;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// Shows a vector image taken from SvgImageFactory.SvgImages by key, recoloured with this
	/// control's Foreground.
	/// </summary>
	public class SvgImage : Control
	{
		#region Constants

		/// <summary>
		/// Fallback key, used when no name is given or neither lookup succeeds.
		/// </summary>
		private static readonly string EmptyKey = "SVG_NoneImage";

		#endregion

		#region Properties
		
		public static readonly DependencyProperty ImageNameProperty =
			DependencyProperty.Register(
				"ImageName",
				typeof(string),
				typeof(SvgImage),
				new PropertyMetadata(null, ImageNameChangedCallback));

		public static readonly DependencyProperty ForegroundProperty =
			DependencyProperty.Register(
				"Foreground",
				typeof(Brush),
				typeof(SvgImage),
				new PropertyMetadata(null, ForegroundChangedCallback));

		public static readonly DependencyProperty StrokeProperty =
			DependencyProperty.Register(
				"Stroke",
				typeof(Brush),
				typeof(SvgImage),
				new PropertyMetadata(null, StrokeChangedCallback));

		public static readonly DependencyProperty ImageProperty =
			DependencyProperty.Register(
				"Image",
				typeof(DrawingImage),
				typeof(SvgImage),
				new PropertyMetadata(null));

		#endregion

		#region Public Properties

		public string ImageName { get => (string)GetValue(ImageNameProperty); set => SetValue(ImageNameProperty, value); }

		/// <summary>
		/// Declared on this class, hiding Control.Foreground. Its metadata doesn't inherit, so an
		/// ancestor's Foreground isn't picked up.
		/// </summary>
		public Brush Foreground { get => (Brush)GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }

		public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }

		public DrawingImage Image { get => (DrawingImage)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }

		#endregion

		#region Private Methods

		private static void ImageNameChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var svgImage = d as SvgImage;

			if (svgImage != null)
			{
				if (svgImage != null)
				{
					var imageKey = EmptyKey;

					// A null or non-string value falls back to EmptyKey.
					if (e.NewValue is string s)
					{
						imageKey = s;
					}

					// Lookup order is the name as given, then with an SVG_ prefix, then EmptyKey.
					// Wifi, for example, tries Wifi and then SVG_Wifi. If none exist, the current
					// image is kept.
					if (!SvgImageFactory.SvgImages.ContainsKey(imageKey))
					{
						imageKey = "SVG_" + imageKey;

						if (!SvgImageFactory.SvgImages.ContainsKey(imageKey))
						{
							imageKey = EmptyKey;

							if (!SvgImageFactory.SvgImages.ContainsKey(imageKey))
							{
								return;
							}
						}
					}

					// If the key matches the current one ignoring case, the current model and its
					// brushes are kept instead of cloning again.
					if (string.Equals(svgImage.CurrentImageKey, imageKey, StringComparison.OrdinalIgnoreCase))
					{
						return;
					}

					svgImage.CurrentImageKey = imageKey;
					// Brushes are applied to the Clone() result, not to the factory's entry.
					svgImage.ImageModel = SvgImageFactory.SvgImages[imageKey].Clone();

					if (svgImage.Foreground != null)
					{
						// When an image loads, Foreground colours the fill, and the stroke unless Stroke is set.
						svgImage.ImageModel.Foreground = svgImage.Foreground;
						svgImage.ImageModel.Stroke = svgImage.Foreground;
					}

					if (svgImage.Stroke != null)
					{
						svgImage.ImageModel.Stroke = svgImage.Stroke;
					}

					// Image is set only here, from the model's ActualImage at load time.
					svgImage.Image = svgImage.ImageModel.ActualImage;
				}
			}
		}

		private static void ForegroundChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is SvgImage svgImage && svgImage != null)
			{
				// Before any image has loaded, or when the brush is cleared to null, the change
				// isn't passed to the model.
				if (e.NewValue is Brush && svgImage.ImageModel != null)
				{
					svgImage.ImageModel.Foreground = e.NewValue as Brush;
				}
			}
		}

		private static void StrokeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is SvgImage svgImage && svgImage != null)
			{
				// Same rule as Foreground: the change is ignored until a model exists or while the
				// brush is null.
				if (e.NewValue is Brush && svgImage.ImageModel != null)
				{
					svgImage.ImageModel.Stroke = e.NewValue as Brush;
				}
			}
		}

		#endregion

		#region Model Properties

		public SvgImageModel ImageModel { get; set; }


		public string CurrentImageKey { get; set; }

		#endregion
	}
}
