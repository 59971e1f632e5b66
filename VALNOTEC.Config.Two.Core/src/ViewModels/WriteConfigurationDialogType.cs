namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// What the write dialog is opened for.
    /// </summary>
    public enum WriteConfigurationDialogType
    {
        Write
    }
}
