using System.Linq;
using System.Windows;

namespace Application.Core.Desktop
{
	/// <summary>
	/// Window state the behaviours of this library ask for.
	/// </summary>
	public static class MainWindowHelper
	{
		/// <summary>
		/// True while one of the application's windows is the active one.
		/// </summary>
		public static bool IsApplicationActive =>
			System.Windows.Application.Current?.Dispatcher.Invoke(() => System.Windows.Application.Current.Windows.OfType<Window>().Any(w => w.IsActive)) ?? false;
	}
}
