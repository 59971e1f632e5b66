// Stand-in for the MvvmCross library: the requests that navigation hands to the view presenter.
using System;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Asks for a view of ViewModelType.
    /// </summary>
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }
    }

    /// <summary>
    /// Asks for a view of an existing view model.
    /// </summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance)
            : base(viewModelInstance.GetType())
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; }
    }
}
