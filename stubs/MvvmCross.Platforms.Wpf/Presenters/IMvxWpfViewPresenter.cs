// Stand-in for the MvvmCross.Platforms.Wpf package: the WPF view presenter.
using MvvmCross.Presenters;

namespace MvvmCross.Platforms.Wpf.Presenters
{
    public interface IMvxWpfViewPresenter : IMvxViewPresenter
    {
    }
}
