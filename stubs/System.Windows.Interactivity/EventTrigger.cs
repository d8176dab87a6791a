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
        #region Properties

        /// <summary>
        /// The name of the element's event (e.g. "Click").
        /// </summary>
        public string EventName { get; set; }

        #endregion

        #region Protected Methods

        protected override void OnAttached()
        {
            EventInfo eventInfo = AssociatedObject.GetType().GetEvent(EventName);
            if (eventInfo == null)
            {
                throw new ArgumentException(string.Format("Cannot find an event named \"{0}\" on type \"{1}\".", EventName, AssociatedObject.GetType().Name));
            }
            MethodInfo onEvent = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            eventInfo.AddEventHandler(AssociatedObject, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, onEvent));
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
