namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A slider row laid out with its label above the slider.
    /// </summary>
    public class SliderListItemModelTwoRows : SliderListItemModel
    {
    }
}
