namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A text row that shows its hint while it is empty.
    /// </summary>
    public interface IHintItem
    {
        string Hint { get; }

        string HintObservable { get; set; }
    }
}
