using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// A raised panel around a group of fields; the list behaviours find a list's buttons through it.
	/// </summary>
	public class MaterialCard : ContentControl
	{
	}
}
