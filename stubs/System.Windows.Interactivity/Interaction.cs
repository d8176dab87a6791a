// Stands in for System.Windows.Interactivity's Interaction (Blend SDK; not served by any registry).
namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the triggers of an element (Message.Attach adds its triggers through GetTriggers).
    /// </summary>
    public static class Interaction
    {
        #region Fields

        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the element's triggers, creating the collection on first use.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }

        #endregion
    }
}
