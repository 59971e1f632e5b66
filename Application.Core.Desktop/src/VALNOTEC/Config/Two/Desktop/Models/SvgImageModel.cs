using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace VALNOTEC.Config.Two.Desktop.Models
{
	/// <summary>
	/// A vector icon whose colours can be changed: Foreground paints the filled shapes, Stroke the
	/// outlines. Clone gives a copy to recolour without touching the original.
	/// </summary>
	public class SvgImageModel
	{
		private Brush _foreground;
		private Brush _stroke;

		public SvgImageModel(DrawingImage image)
		{
			ActualImage = image;
		}

		public DrawingImage ActualImage { get; }

		public Brush Foreground
		{
			get => _foreground;
			set
			{
				_foreground = value;
				foreach (var geometry in Geometries(ActualImage.Drawing).Where(g => g.Brush != null))
				{
					geometry.Brush = value;
				}
			}
		}

		public Brush Stroke
		{
			get => _stroke;
			set
			{
				_stroke = value;
				foreach (var geometry in Geometries(ActualImage.Drawing).Where(g => g.Pen != null))
				{
					geometry.Pen.Brush = value;
				}
			}
		}

		public SvgImageModel Clone()
		{
			return new SvgImageModel(ActualImage.Clone()) { _foreground = _foreground, _stroke = _stroke };
		}

		private static IEnumerable<GeometryDrawing> Geometries(Drawing drawing)
		{
			if (drawing is GeometryDrawing geometry)
			{
				return new[] { geometry };
			}

			return drawing is DrawingGroup group ? group.Children.SelectMany(Geometries) : Enumerable.Empty<GeometryDrawing>();
		}
	}
}
