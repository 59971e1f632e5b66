// Stand-in for the MvvmCross library: the default view model loader.
namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Constructs view models through Mvx.IoCProvider. Initialize() is started and not awaited,
    /// so the view can be shown while it runs.
    /// </summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            var viewModel = Build(request);
            viewModel.Prepare();
            viewModel.Initialize();
            return viewModel;
        }

        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter parameter)
        {
            var viewModel = Build(request);
            viewModel.Prepare();
            ((IMvxViewModel<TParameter>)viewModel).Prepare(parameter);
            viewModel.Initialize();
            return viewModel;
        }

        private static IMvxViewModel Build(MvxViewModelRequest request)
        {
            return request is MvxViewModelInstanceRequest instanceRequest
                ? instanceRequest.ViewModelInstance
                : (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
        }
    }
}
