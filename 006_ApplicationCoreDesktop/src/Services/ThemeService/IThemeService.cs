namespace Application.Core.Desktop.Services.ThemeService
{
    /// <summary>
    /// The desktop theme. Setup registers it; no caller uses a member of it yet.
    /// </summary>
    public interface IThemeService
    {
    }
}
