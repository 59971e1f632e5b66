using System.Drawing;

namespace Application.Core.MvvmApp.Services
{
    /// <summary>
    /// Gives the colours of the current theme, by resource name or by attribute id.
    /// </summary>
    public interface IColorService
    {
        Color GetColor(string resourceName);

        int GetColorId(int attributeId);

        int GetColorId(string colorName);

        string GetColorString(string resourceName);

        string GetColorString(int attributeId);
    }
}
