// Stands in for System.Windows.Interactivity's TriggerCollection and TriggerActionCollection
// (Blend SDK; not served by any registry).
namespace System.Windows.Interactivity
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// The triggers of one element (Interaction.Triggers); added triggers are attached to it.
    /// </summary>
    public sealed class TriggerCollection : Collection<TriggerBase>
    {
        #region Fields

        private readonly DependencyObject _AssociatedObject;

        #endregion

        #region Constructors

        internal TriggerCollection(DependencyObject associatedObject)
        {
            _AssociatedObject = associatedObject;
        }

        #endregion

        #region Protected Methods

        protected override void InsertItem(int index, TriggerBase item)
        {
            base.InsertItem(index, item);
            item.Attach(_AssociatedObject);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, TriggerBase item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(_AssociatedObject);
        }

        protected override void ClearItems()
        {
            foreach (TriggerBase trigger in this)
            {
                trigger.Detach();
            }
            base.ClearItems();
        }

        #endregion
    }

    /// <summary>
    /// The actions of one trigger; they are attached to the trigger's element.
    /// </summary>
    public sealed class TriggerActionCollection : Collection<TriggerAction>
    {
        #region Fields

        private DependencyObject _AssociatedObject;

        #endregion

        #region Internal Methods

        internal void Attach(DependencyObject associatedObject)
        {
            _AssociatedObject = associatedObject;
            foreach (TriggerAction action in this)
            {
                action.Attach(associatedObject);
            }
        }

        internal void Detach()
        {
            foreach (TriggerAction action in this)
            {
                action.Detach();
            }
            _AssociatedObject = null;
        }

        #endregion

        #region Protected Methods

        protected override void InsertItem(int index, TriggerAction item)
        {
            base.InsertItem(index, item);
            if (_AssociatedObject != null)
            {
                item.Attach(_AssociatedObject);
            }
        }

        protected override void RemoveItem(int index)
        {
            if (_AssociatedObject != null)
            {
                this[index].Detach();
            }
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, TriggerAction item)
        {
            if (_AssociatedObject != null)
            {
                this[index].Detach();
            }
            base.SetItem(index, item);
            if (_AssociatedObject != null)
            {
                item.Attach(_AssociatedObject);
            }
        }

        protected override void ClearItems()
        {
            if (_AssociatedObject != null)
            {
                foreach (TriggerAction action in this)
                {
                    action.Detach();
                }
            }
            base.ClearItems();
        }

        #endregion
    }
}
