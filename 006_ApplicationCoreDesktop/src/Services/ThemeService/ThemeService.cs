namespace Application.Core.Desktop.Services.ThemeService
{
    /// <summary>
    /// The theme itself lives in the merged dictionary /Application.Core.Desktop;component/Themes/Theme…,
    /// which the theme editor reads and writes; this service adds nothing to it yet.
    /// </summary>
    public class ThemeService : IThemeService
    {
    }
}
