using Application.Core.Domain.Countries;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Its only state is a display name taken from the InputsTest resource.
    /// </summary>
    public class TestViewModel : BaseViewModel
    {
        public string Name { get; set; } = Resource.InputsTest;

        public TestViewModel(IMvxNavigationService navigationService, IMvxMessenger messenger) : base(navigationService, messenger)
        {

        }
    }
}
