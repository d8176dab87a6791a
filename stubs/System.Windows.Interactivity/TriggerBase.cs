// Stands in for System.Windows.Interactivity's TriggerBase (Blend SDK; not served by any registry).
namespace System.Windows.Interactivity
{
    /// <summary>
    /// A trigger attached to an element; when it fires, it invokes its actions.
    /// </summary>
    public abstract class TriggerBase : DependencyObject
    {
        #region Fields

        private readonly TriggerActionCollection _Actions = new TriggerActionCollection();

        private DependencyObject _AssociatedObject;

        #endregion

        #region Properties

        /// <summary>
        /// The actions invoked when the trigger fires.
        /// </summary>
        public TriggerActionCollection Actions
        {
            get { return _Actions; }
        }

        /// <summary>
        /// The element the trigger is attached to.
        /// </summary>
        protected DependencyObject AssociatedObject
        {
            get { return _AssociatedObject; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Attaches the trigger and its actions to the element.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            _AssociatedObject = dependencyObject;
            _Actions.Attach(dependencyObject);
            OnAttached();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Invokes every action with the parameter (usually the event arguments).
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in _Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        /// <summary>
        /// Called after the trigger is attached; hook the element's events here.
        /// </summary>
        protected virtual void OnAttached()
        {
        }

        #endregion
    }

    /// <summary>
    /// A trigger that attaches to elements of type T.
    /// </summary>
    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        #region Properties

        /// <summary>
        /// The element the trigger is attached to.
        /// </summary>
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }

        #endregion
    }
}
