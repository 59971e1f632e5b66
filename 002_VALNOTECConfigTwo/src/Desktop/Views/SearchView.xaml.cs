using MvvmCross.Platforms.Wpf.Views;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    public partial class SearchView : MvxWpfView
    {
        public SearchView()
        {
            InitializeComponent();
        }
    }
}
