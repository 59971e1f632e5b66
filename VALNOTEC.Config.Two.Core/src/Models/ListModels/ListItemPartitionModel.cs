using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.Models.ListModels
{
    /// <summary>
    /// One partition marker of a list row: whether the element belongs to the partition, drawn
    /// with the brush named by ColorResourceKey.
    /// </summary>
    public class ListItemPartitionModel : MvxNotifyPropertyChanged
    {
        public const string DefaultColorResourceKey = "ListItemLineLowerPartitions";

        private bool _isActive;
        private string _colorResourceKey;

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public string ColorResourceKey
        {
            get => _colorResourceKey;
            set => SetProperty(ref _colorResourceKey, value);
        }

        public ListItemPartitionModel(bool isActive)
            : this(isActive, DefaultColorResourceKey)
        {
        }

        public ListItemPartitionModel(bool isActive, string colorResourceKey)
        {
            _isActive = isActive;
            _colorResourceKey = colorResourceKey;
        }
    }
}
