using System;
using System.Windows.Media;

namespace VALNOTEC.Config.Two.Desktop.Models
{
    /// <summary>
    /// An icon drawing whose fills (Foreground) and outlines (Stroke) can be recoloured. Declared
    /// here, under the shell's models namespace, because the 006 SvgImage control uses it.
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

        /// <summary>
        /// Paints every filled shape of the drawing.
        /// </summary>
        public Brush Foreground
        {
            get => _foreground;
            set
            {
                _foreground = value;
                Paint(ActualImage.Drawing, d =>
                {
                    if (d.Brush != null)
                    {
                        d.Brush = value;
                    }
                });
            }
        }

        /// <summary>
        /// Paints every outline of the drawing.
        /// </summary>
        public Brush Stroke
        {
            get => _stroke;
            set
            {
                _stroke = value;
                Paint(ActualImage.Drawing, d =>
                {
                    if (d.Pen != null)
                    {
                        d.Pen.Brush = value;
                    }
                });
            }
        }

        /// <summary>
        /// A copy with its own, changeable drawing.
        /// </summary>
        public SvgImageModel Clone()
        {
            return new SvgImageModel(ActualImage.Clone()) { _foreground = _foreground, _stroke = _stroke };
        }

        private static void Paint(Drawing drawing, Action<GeometryDrawing> paint)
        {
            if (drawing is GeometryDrawing geometryDrawing)
            {
                paint(geometryDrawing);
            }
            else if (drawing is DrawingGroup group)
            {
                foreach (var child in group.Children)
                {
                    Paint(child, paint);
                }
            }
        }
    }
}
