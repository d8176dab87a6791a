// Stands in for Caliburn.Micro's EventAggregator (Caliburn.Micro is not served by any registry;
// only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Holds subscribers weakly (a subscriber nothing else holds goes away) and hands each
    /// published message to those that implement IHandle for its type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        #region Fields

        private readonly List<WeakReference> _Subscribers = new List<WeakReference>();

        #endregion

        #region Public Methods

        public virtual void Subscribe(object subscriber)
        {
            lock (_Subscribers)
            {
                if (_Subscribers.Any(s => s.Target == subscriber))
                {
                    return;
                }
                _Subscribers.Add(new WeakReference(subscriber));
            }
        }

        public virtual void Publish(object message, Action<Action> marshal)
        {
            object[] subscribers;
            lock (_Subscribers)
            {
                _Subscribers.RemoveAll(s => !s.IsAlive);
                subscribers = _Subscribers.Select(s => s.Target).Where(t => t != null).ToArray();
            }

            Type messageType = message.GetType();
            marshal(() =>
            {
                foreach (object subscriber in subscribers)
                {
                    foreach (Type handler in subscriber.GetType().GetInterfaces())
                    {
                        if (handler.IsGenericType && handler.GetGenericTypeDefinition() == typeof(IHandle<>)
                            && handler.GetGenericArguments()[0].IsAssignableFrom(messageType))
                        {
                            handler.GetMethod("Handle").Invoke(subscriber, BindingFlags.DoNotWrapExceptions, null, new object[] { message }, null);
                        }
                    }
                }
            });
        }

        #endregion
    }
}
