// Stand-in for the MaterialDesignThemes package: the queue of messages a Snackbar shows in turn.
using System;
using System.Collections.Generic;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Holds the messages to show, each for the queue's display time. A message equal to the one
    /// shown or waiting is dropped unless neverConsiderToBeDuplicate.
    /// </summary>
    public class SnackbarMessageQueue
    {
        private readonly Queue<object> _messages = new Queue<object>();

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            MessageDuration = messageDuration;
        }

        public TimeSpan MessageDuration { get; }

        internal object Current { get; private set; }

        internal event EventHandler Enqueued;

        public void Enqueue(object content, bool neverConsiderToBeDuplicate)
        {
            if (!neverConsiderToBeDuplicate && (Equals(Current, content) || _messages.Contains(content)))
            {
                return;
            }

            _messages.Enqueue(content);
            Enqueued?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Takes the next message to show, or null when none waits.
        /// </summary>
        internal object Next()
        {
            Current = _messages.Count > 0 ? _messages.Dequeue() : null;
            return Current;
        }
    }
}
