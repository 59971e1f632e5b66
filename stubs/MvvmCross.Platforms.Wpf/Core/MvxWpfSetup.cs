// Stand-in for the MvvmCross.Platforms.Wpf package: the setup that starts an MvvmCross WPF application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Wpf.Presenters;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Core
{
    /// <summary>
    /// Does the setup's work in order: a fresh IoC container with the framework services,
    /// CreateApp, the view lookup, the presenter over the root control, the application's
    /// Initialize; Start then runs the application's start.
    /// </summary>
    public abstract class MvxWpfSetup
    {
        private IMvxApplication _application;

        /// <summary>
        /// Creates the one concrete MvxWpfSetup of the application's assembly.
        /// </summary>
        public static MvxWpfSetup Create(Assembly assembly)
        {
            var setupType = assembly.GetTypes().Single(t => typeof(MvxWpfSetup).IsAssignableFrom(t) && !t.IsAbstract);
            return (MvxWpfSetup)Activator.CreateInstance(setupType);
        }

        public virtual void Initialize(Dispatcher dispatcher, ContentControl root)
        {
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxWpfUIThreadDispatcher(dispatcher));
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxNavigationCache>(new MvxNavigationCache());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());

            _application = CreateApp();
            ioc.RegisterSingleton(_application);

            var viewsContainer = InitializeViewLookup(FindViews());
            ioc.RegisterSingleton(viewsContainer);

            var presenter = CreateViewPresenter(root);
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);

            _application.Initialize();
        }

        public virtual Task Start()
        {
            return Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
        }

        /// <summary>
        /// The assemblies whose view models get views: the application's.
        /// </summary>
        public virtual IEnumerable<Assembly> GetViewModelAssemblies()
        {
            return new[] { _application.GetType().Assembly };
        }

        /// <summary>
        /// The assemblies that hold the views: the setup's.
        /// </summary>
        public virtual IEnumerable<Assembly> GetViewAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        protected abstract IMvxApplication CreateApp();

        /// <summary>
        /// Registers the lookup in a new views container, which also loads the views, as
        /// IMvxWpfViewLoader.
        /// </summary>
        protected virtual IMvxViewsContainer InitializeViewLookup(IDictionary<Type, Type> viewModelViewLookup)
        {
            var container = new MvxWpfViewsContainer();
            container.AddAll(viewModelViewLookup);
            Mvx.IoCProvider.RegisterSingleton<IMvxWpfViewLoader>(container);
            return container;
        }

        protected virtual IMvxWpfViewPresenter CreateViewPresenter(ContentControl root)
        {
            return new MvxWpfViewPresenter(root);
        }

        /// <summary>
        /// Pairs each view (an IMvxView named XView) with the view model named XViewModel.
        /// </summary>
        private IDictionary<Type, Type> FindViews()
        {
            var viewModels = GetViewModelAssemblies().Distinct().SelectMany(a => a.GetTypes())
                .Where(t => typeof(IMvxViewModel).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            var lookup = new Dictionary<Type, Type>();
            foreach (var view in GetViewAssemblies().Distinct().SelectMany(a => a.GetTypes()).Where(t => typeof(IMvxView).IsAssignableFrom(t) && !t.IsAbstract))
            {
                if (viewModels.TryGetValue(view.Name + "Model", out var viewModel))
                {
                    lookup[viewModel] = view;
                }
            }

            return lookup;
        }
    }
}
