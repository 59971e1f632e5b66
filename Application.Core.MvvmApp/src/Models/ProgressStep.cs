using System;
using MvvmCross.ViewModels;
using Application.Core.Domain.Device;
using Application.Core.Utils;

namespace Application.Core.MvvmApp.Models
{
    /// <summary>
    /// One step of a progress dialog. Type identifies the step and gives its text; the visibility
    /// rule hides the step for devices that skip it.
    /// </summary>
    public class ProgressStep : MvxNotifyPropertyChanged
    {
        private bool _isCurrent;
        private bool _isDone;
        private bool _isFailed;
        private bool _isEnable = true;
        private bool _isVisible = true;

        public UniversalValue Type { get; }

        /// <summary>
        /// Decides per device whether the step is shown; null shows it for every device.
        /// </summary>
        public Func<IDevice, bool> Visible { get; }

        public bool IsCurrent
        {
            get => _isCurrent;
            set => SetProperty(ref _isCurrent, value);
        }

        public bool IsDone
        {
            get => _isDone;
            set => SetProperty(ref _isDone, value);
        }

        public bool IsFailed
        {
            get => _isFailed;
            set => SetProperty(ref _isFailed, value);
        }

        /// <summary>
        /// False for a step that is skipped in this run.
        /// </summary>
        public bool IsEnable
        {
            get => _isEnable;
            set => SetProperty(ref _isEnable, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            private set => SetProperty(ref _isVisible, value);
        }

        public ProgressStep(UniversalValue type, Func<IDevice, bool> visible = null)
        {
            Type = type;
            Visible = visible;
        }

        /// <summary>
        /// Applies the visibility rule for the device. A null device or a step without a rule is
        /// shown.
        /// </summary>
        public void SetVisibilityForDevice(IDevice device)
        {
            IsVisible = device == null || Visible == null || Visible(device);
        }
    }
}
