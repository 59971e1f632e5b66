namespace Application.Core.MvvmApp.ViewModels.NinjectSupport
{
    /// <summary>
    /// One step of a wizard dialog; MigrationBaseViewModel keeps a list of them.
    /// </summary>
    public class Step
    {
    }
}
