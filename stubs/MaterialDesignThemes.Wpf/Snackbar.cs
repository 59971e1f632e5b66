// Stand-in for the MaterialDesignThemes package: the bar that shows the messages of its queue.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Shows the messages of MessageQueue one after another, each for the queue's display time,
    /// and hides itself when the queue is empty.
    /// </summary>
    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
            new PropertyMetadata(null, (d, e) => ((Snackbar)d).OnMessageQueueChanged((SnackbarMessageQueue)e.OldValue, (SnackbarMessageQueue)e.NewValue)));

        private readonly DispatcherTimer _timer = new DispatcherTimer();

        public Snackbar()
        {
            Visibility = Visibility.Collapsed;
            _timer.Tick += (s, e) => ShowNext();
        }

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        private void OnMessageQueueChanged(SnackbarMessageQueue oldQueue, SnackbarMessageQueue newQueue)
        {
            if (oldQueue != null)
            {
                oldQueue.Enqueued -= OnEnqueued;
            }

            _timer.Stop();
            Content = null;
            Visibility = Visibility.Collapsed;
            if (newQueue != null)
            {
                newQueue.Enqueued += OnEnqueued;
                _timer.Interval = newQueue.MessageDuration;
            }
        }

        private void OnEnqueued(object sender, EventArgs e)
        {
            if (!_timer.IsEnabled)
            {
                ShowNext();
            }
        }

        private void ShowNext()
        {
            var message = MessageQueue?.Next();
            // Here the queued object itself becomes the Content and the bar is simply collapsed or
            // shown, whereas the package's Snackbar wraps a message in a SnackbarMessage, which
            // can carry an action button, and slides it in and out through IsActive.
            Content = message;
            Visibility = message == null ? Visibility.Collapsed : Visibility.Visible;
            if (message == null)
            {
                _timer.Stop();
            }
            else
            {
                _timer.Start();
            }
        }
    }
}
