// Stand-in for the MvvmCross.Platforms.Wpf package: the view lookup and the view loader over it.
using System;
using System.Collections.Generic;
using System.Windows;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Views
{
    /// <summary>
    /// Maps view model types to view types. A view model without a view of its own takes the view
    /// of its nearest base type that has one.
    /// </summary>
    public class MvxWpfViewsContainer : IMvxViewsContainer, IMvxWpfViewLoader
    {
        private readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>();

        public void AddAll(IDictionary<Type, Type> viewModelViewLookup)
        {
            foreach (var pair in viewModelViewLookup)
            {
                _views[pair.Key] = pair.Value;
            }
        }

        public Type GetViewType(Type viewModelType)
        {
            for (var type = viewModelType; type != null; type = type.BaseType)
            {
                if (_views.TryGetValue(type, out var viewType))
                {
                    return viewType;
                }
            }

            throw new KeyNotFoundException($"No view is registered for {viewModelType.FullName}");
        }

        public FrameworkElement CreateView(MvxViewModelRequest request)
        {
            var view = (FrameworkElement)Activator.CreateInstance(GetViewType(request.ViewModelType));
            if (view is IMvxView mvxView)
            {
                mvxView.ViewModel = request is MvxViewModelInstanceRequest instanceRequest
                    ? instanceRequest.ViewModelInstance
                    : Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request);
            }

            return view;
        }
    }
}
