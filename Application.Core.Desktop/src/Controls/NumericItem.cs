using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
    /// <summary>
    /// Text field base plus a Sufix string for its template, null until set.
    /// </summary>
    public class NumericItem : TextControlBase
    {

		#region Dependency Properties

		public static readonly DependencyProperty SufixProperty =
			DependencyProperty.Register("Sufix", typeof(string), typeof(NumericItem));

		#endregion

		#region Public Properties

		public string Sufix { get => (string)GetValue(SufixProperty); set => SetValue(SufixProperty, value); }

		
		#endregion
	}
}
