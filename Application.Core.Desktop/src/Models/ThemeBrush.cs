using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Application.Core.Desktop.Models
{
	/// <summary>
	/// A named colour of the theme. Setting Color recolours the brush (a copy, if the theme's brush
	/// is frozen) and raises ColorChanged.
	/// </summary>
	public class ThemeBrush : INotifyPropertyChanged
	{
		public event EventHandler ColorChanged;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name { get; set; }

		public SolidColorBrush Brush { get; set; }

		public Color Color
		{
			get => Brush?.Color ?? default;
			set
			{
				if (Brush == null || Brush.Color == value)
				{
					return;
				}

				if (Brush.IsFrozen)
				{
					Brush = Brush.Clone();
				}

				Brush.Color = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Color)));
				ColorChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
