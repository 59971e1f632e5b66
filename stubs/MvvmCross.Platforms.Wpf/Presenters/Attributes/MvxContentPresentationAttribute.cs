// Stand-in for the MvvmCross.Platforms.Wpf package: the presentation attributes' namespace, which
// the shell imports. MvxWpfViewPresenter shows every view that is not a window as the root content.
using System;

namespace MvvmCross.Platforms.Wpf.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxContentPresentationAttribute : Attribute
    {
    }
}
