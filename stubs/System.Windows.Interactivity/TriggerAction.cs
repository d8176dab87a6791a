// Stands in for System.Windows.Interactivity's TriggerAction (Blend SDK; not served by any
// registry).
namespace System.Windows.Interactivity
{
    /// <summary>
    /// An action a trigger invokes.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        #region Fields

        private DependencyObject _AssociatedObject;

        #endregion

        #region Properties

        /// <summary>
        /// The element the action's trigger is attached to.
        /// </summary>
        protected DependencyObject AssociatedObject
        {
            get { return _AssociatedObject; }
        }

        #endregion

        #region Public Methods

        public void Attach(DependencyObject dependencyObject)
        {
            _AssociatedObject = dependencyObject;
            OnAttached();
        }

        #endregion

        #region Internal Methods

        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Does the action; parameter is what the trigger passes (usually the event arguments).
        /// </summary>
        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        #endregion
    }

    /// <summary>
    /// An action for elements of type T.
    /// </summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        #region Properties

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }

        #endregion
    }
}
