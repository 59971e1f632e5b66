// Stand-in for the MvvmCross library: the lookup from view model types to view types.
using System;
using System.Collections.Generic;

namespace MvvmCross.Views
{
    public interface IMvxViewsContainer
    {
        /// <summary>
        /// Adds each view model type (key) with the view type that shows it (value).
        /// </summary>
        void AddAll(IDictionary<Type, Type> viewModelViewLookup);
    }
}
