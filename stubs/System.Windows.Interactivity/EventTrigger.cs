// Stands in for System.Windows.Interactivity's EventTrigger (Blend SDK; not served by any
// registry).
namespace System.Windows.Interactivity
{
    using System.Reflection;

    /// <summary>
    /// Fires when the element raises the event named EventName, passing the event arguments.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        #region Fields

        private EventInfo _Event;

        private Delegate _Handler;

        #endregion

        #region Properties

        /// <summary>
        /// The name of the element's event (e.g. "Click").
        /// </summary>
        public string EventName { get; set; }

        #endregion

        #region Protected Methods

        protected override void OnAttached()
        {
            _Event = AssociatedObject.GetType().GetEvent(EventName);
            if (_Event == null)
            {
                throw new ArgumentException(string.Format("Cannot find an event named \"{0}\" on type \"{1}\".", EventName, AssociatedObject.GetType().Name));
            }
            MethodInfo onEvent = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            _Handler = Delegate.CreateDelegate(_Event.EventHandlerType, this, onEvent);
            _Event.AddEventHandler(AssociatedObject, _Handler);
        }

        protected override void OnDetaching()
        {
            if (_Event != null)
            {
                _Event.RemoveEventHandler(AssociatedObject, _Handler);
                _Event = null;
                _Handler = null;
            }
        }

        #endregion

        #region Private Methods

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }

        #endregion
    }
}
