// Stands in for System.Windows.Interactivity's TriggerCollection and TriggerActionCollection
// (Blend SDK; not served by any registry).
namespace System.Windows.Interactivity
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// The triggers of one element (Interaction.GetTriggers); added triggers are attached to it.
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

        #endregion
    }

    /// <summary>
    /// The actions of one trigger; they are attached to the trigger's element with it.
    /// </summary>
    public sealed class TriggerActionCollection : Collection<TriggerAction>
    {
        #region Internal Methods

        internal void Attach(DependencyObject associatedObject)
        {
            foreach (TriggerAction action in this)
            {
                action.Attach(associatedObject);
            }
        }

        #endregion
    }
}
