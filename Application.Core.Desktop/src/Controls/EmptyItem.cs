using System.Windows;
using System.Windows.Controls;

namespace Application.Core.Desktop.Controls
{
	/// <summary>
	/// Has no members of its own, so all its appearance comes from its style and template.
	/// </summary>
	public class EmptyItem : Control
    {

    }
}
