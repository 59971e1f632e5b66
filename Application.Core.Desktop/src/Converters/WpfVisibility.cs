using System.Windows;
using MvvmCross.UI;

namespace Application.Core.Desktop.Converters
{
	/// <summary>
	/// Maps MvvmCross visibility values to WPF's Visibility.
	/// </summary>
	public class WpfVisibility : IMvxNativeVisibility
	{
		public object ToNative(MvxVisibility visibility)
		{
			var native = Visibility.Collapsed;
			// Any value outside the three known cases falls back to Collapsed.
			switch (visibility)
			{
				case MvxVisibility.Collapsed:
					native = Visibility.Collapsed;
					break;
				case MvxVisibility.Hidden:
					native = Visibility.Hidden;
					break;
				case MvxVisibility.Visible:
					native = Visibility.Visible;
					break;
			}

			return native;

		}
	}
}
