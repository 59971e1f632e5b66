// Stand-in for the MaterialDesignThemes package: the host that shows a dialog over its content.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Shows its Content as usual and, while IsOpen, DialogContent in a popup centred over it.
    /// Closing (IsOpen = false) ends the task that ShowDialog returned.
    /// </summary>
    public class DialogHost : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DialogHost), new FrameworkPropertyMetadata(false, (d, e) => ((DialogHost)d).OnIsOpenChanged((bool)e.NewValue)));

        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(
            nameof(DialogContent), typeof(object), typeof(DialogHost), new PropertyMetadata(null, (d, e) => ((DialogHost)d)._presenter.Content = e.NewValue));

        private readonly ContentPresenter _presenter = new ContentPresenter();
        private readonly Popup _popup;
        private TaskCompletionSource<object> _closed;

        public DialogHost()
        {
            _popup = new Popup { Child = _presenter, PlacementTarget = this, Placement = PlacementMode.Center, StaysOpen = true };
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public object DialogContent
        {
            get => GetValue(DialogContentProperty);
            set => SetValue(DialogContentProperty, value);
        }

        internal Task<object> Show(object content)
        {
            DialogContent = content;
            _closed = new TaskCompletionSource<object>();
            var closed = _closed.Task;
            IsOpen = true;
            return closed;
        }

        private void OnIsOpenChanged(bool isOpen)
        {
            _popup.IsOpen = isOpen;
            if (!isOpen)
            {
                _closed?.TrySetResult(null);
                _closed = null;
            }
        }
    }
}
