using Application.Core.MvvmApp.Services;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace VALNOTEC.Config.Two.Desktop.Services;
public class ColorDesktopService : IColorService
{
    #region Variables
    private readonly ResourceDictionary themes;
    #endregion Variables

    #region Constructors
    /// <summary>
    /// Picks the one merged dictionary whose source path matches the theme pattern. SingleOrDefault
    /// throws if several match and leaves themes null if none match.
    /// </summary>
    public ColorDesktopService()
    {
        var pattern = @"(\/Application.Core.Desktop;component\/Themes\/)((Theme))";
        themes = System.Windows.Application.Current.Resources.MergedDictionaries.Where(rd => rd.Source != null).SingleOrDefault(rd => Regex.Match(rd.Source.OriginalString, pattern).Success);
    }
    #endregion Constructors

    #region Methods

    public System.Drawing.Color GetColor(string resourceName)
    {
        // A resource that is missing or is not a SolidColorBrush gives a default Color instead of
        // throwing.
        if (themes[resourceName] is not SolidColorBrush brush)
        {
            return new System.Drawing.Color();
        }

        var li = brush.Color;
        return System.Drawing.Color.FromArgb((int)li.A, (int)li.R, (int)li.G, (int)li.B);
    }

    public int GetColorId(int attributeId)
    {
        throw new System.NotImplementedException();
    }


    public int GetColorId(string colorName)
    {
        throw new System.NotImplementedException();
    }

    public string GetColorString(string resourceName)
    {
        throw new System.NotImplementedException();
    }

    public string GetColorString(int attributeId)
    {
        throw new System.NotImplementedException();
    }
    #endregion Methods
}
