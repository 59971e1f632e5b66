using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// Adds input settings for the field's template. This class only stores them and neither limits
	/// length nor filters characters itself.
	/// </summary>
	public class TextItem : TextControlBase
	{
		#region Dependency Properties
		
		/// <summary>
		/// CharacterCasing is Normal by default, while IsNumericOnly and IsHexOnly default to
		/// false.
		/// </summary>
		public static readonly DependencyProperty CharacterCasingProperty =
			DependencyProperty.Register("CharacterCasing", typeof(CharacterCasing), typeof(TextItem), new PropertyMetadata(CharacterCasing.Normal));

		public static readonly DependencyProperty MaxLengthProperty =
			DependencyProperty.Register("MaxLength", typeof(int), typeof(TextItem));

		public static readonly DependencyProperty IsNumericOnlyProperty =
			DependencyProperty.Register("IsNumericOnly", typeof(bool), typeof(TextItem));

		public static readonly DependencyProperty IsHexOnlyProperty =
			DependencyProperty.Register("IsHexOnly", typeof(bool), typeof(TextItem));

		#endregion

		#region Public Properties

		public CharacterCasing CharacterCasing { get => (CharacterCasing)GetValue(CharacterCasingProperty); set => SetValue(CharacterCasingProperty, value); }

		public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }

		public bool IsNumericOnly { get => (bool)GetValue(IsNumericOnlyProperty); set => SetValue(IsNumericOnlyProperty, value); }

		public bool IsHexOnly { get => (bool)GetValue(IsHexOnlyProperty); set => SetValue(IsHexOnlyProperty, value); }

		#endregion
	}
}
