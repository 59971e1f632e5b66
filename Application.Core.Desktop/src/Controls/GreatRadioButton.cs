using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{	
	/// <summary>
	/// Great radio-button.
	/// </summary>
	public class GreatRadioButton : RadioButton
	{
		protected override void OnChecked(RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Empty, so clicks and key presses never change IsChecked; it has to be set from outside.
		/// </summary>
		protected override void OnToggle()
		{
		}
	}
}
