namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// The configuration migration dialog, implemented by MigrationBaseViewModel and registered by the platform.
    /// </summary>
    public interface IMigrationViewModel
    {
    }
}
