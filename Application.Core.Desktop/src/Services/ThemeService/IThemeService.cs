using VALNOTEC.Config.Two.Core.Models;

namespace Application.Core.Desktop.Services.ThemeService
{
    /// <summary>
    /// The desktop theme: Setup applies the saved one at start, the application settings a newly
    /// chosen one.
    /// </summary>
    public interface IThemeService
    {
        /// <summary>
        /// Shows the theme's colours.
        /// </summary>
        void SetTheme(ThemeColor theme);
    }
}
