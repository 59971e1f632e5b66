namespace VALNOTEC.Config.Two.Desktop.ViewModels
{
    /// <summary>
    /// The theme editor, as Setup registers it.
    /// </summary>
    public interface IThemeEditorViewModel
    {
    }
}
