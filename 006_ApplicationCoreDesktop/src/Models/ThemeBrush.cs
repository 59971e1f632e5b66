using System;
using System.Windows.Media;

namespace Application.Core.Desktop.Models
{
    /// <summary>
    /// A named colour of the theme dictionary. Setting Color repaints the brush and raises
    /// ColorChanged.
    /// </summary>
    public class ThemeBrush
    {
        public string Name { get; set; }

        public SolidColorBrush Brush { get; set; }

        public Color Color
        {
            get => Brush?.Color ?? default;
            set
            {
                if (Brush == null || Brush.IsFrozen)
                {
                    Brush = new SolidColorBrush(value);
                }
                else
                {
                    Brush.Color = value;
                }

                ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ColorChanged;
    }
}
