using MvvmCross.ViewModels;
using Color = System.Drawing.Color;

namespace VALNOTEC.Config.Two.Core.Models
{
    /// <summary>
    /// Status text with its colour. Both properties notify, so bound views update when either
    /// changes.
    /// </summary>
    public class MonitorDeviceColoredText : MvxNotifyPropertyChanged
    {
        private string _text;
        private Color _foreground;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public Color Foreground
        {
            get => _foreground;
            set => SetProperty(ref _foreground, value);
        }
    }
}
