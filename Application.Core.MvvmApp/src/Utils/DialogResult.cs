namespace Application.Core.MvvmApp.Utils
{
    /// <summary>
    /// The answer a dialog closes with. None also marks an unused button of a confirmation
    /// dialog.
    /// </summary>
    public enum DialogResult
    {
        None,
        Ok,
        Cancel,
        Close,
        Dismiss,
        Yes,
        No,
        YesOption,
        NoOption,
        Accepted,
        Bad,
        Secondary,
        Stop,
        DontSave,
        RemoveReferencesFully
    }
}
