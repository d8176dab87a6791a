// Stands in for Caliburn.Micro's Message attached property (Caliburn.Micro is not served by any
// registry; only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Interactivity;
    using TriggerBase = System.Windows.Interactivity.TriggerBase;
    using TriggerCollection = System.Windows.Interactivity.TriggerCollection;

    /// <summary>
    /// Message.Attach on an element calls view model methods on its events
    /// (XAML: cal:Message.Attach="[Event Click] = [Action Save($dataContext)]"; see Parser).
    /// </summary>
    public static class Message
    {
        #region Fields

        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        /// <summary>
        /// The triggers the current Attach text made, so a new text replaces them.
        /// </summary>
        private static readonly DependencyProperty MessageTriggersProperty = DependencyProperty.RegisterAttached(
            "MessageTriggers", typeof(TriggerBase[]), typeof(Message), new PropertyMetadata(null));

        #endregion

        #region Public Methods

        public static string GetAttach(DependencyObject d)
        {
            return (string)d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string attachText)
        {
            d.SetValue(AttachProperty, attachText);
        }

        #endregion

        #region Private Methods

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TriggerCollection allTriggers = Interaction.GetTriggers(d);
            TriggerBase[] oldTriggers = (TriggerBase[])d.GetValue(MessageTriggersProperty);
            if (oldTriggers != null)
            {
                foreach (TriggerBase trigger in oldTriggers)
                {
                    allTriggers.Remove(trigger);
                }
            }

            TriggerBase[] newTriggers = Parser.Parse(d, (string)e.NewValue).ToArray();
            foreach (TriggerBase trigger in newTriggers)
            {
                allTriggers.Add(trigger);
            }
            d.SetValue(MessageTriggersProperty, newTriggers);
        }

        #endregion
    }
}
