// Stands in for Caliburn.Micro's IEventAggregator and its publishing extensions (Caliburn.Micro is
// not served by any registry; only Caliburn.Micro.Core 5 is, whose async API is not what this code
// calls).
namespace Caliburn.Micro
{
    using System;

    /// <summary>
    /// Passes published messages to the subscribers that handle their type.
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// Subscribes an object to every message type it implements IHandle&lt;T&gt; for.
        /// </summary>
        void Subscribe(object subscriber);

        /// <summary>
        /// Publishes a message; marshal runs the delivery (e.g. on the UI thread).
        /// </summary>
        void Publish(object message, Action<Action> marshal);
    }

    /// <summary>
    /// Publishing on the UI thread.
    /// </summary>
    public static class EventAggregatorExtensions
    {
        #region Public Methods

        /// <summary>
        /// Delivers the message on the UI thread and waits until it is handled.
        /// </summary>
        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, Execute.OnUIThread);
        }

        /// <summary>
        /// Queues the delivery of the message on the UI thread without waiting.
        /// </summary>
        public static void BeginPublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, Execute.BeginOnUIThread);
        }

        #endregion
    }
}
