// Stands in for Caliburn.Micro's Message attached property (Caliburn.Micro is not served by any
// registry; only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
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

        /// <summary>
        /// Attaches the triggers of the text; the views set it once per element.
        /// </summary>
        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TriggerCollection allTriggers = Interaction.GetTriggers(d);
            foreach (TriggerBase trigger in Parser.Parse(d, (string)e.NewValue))
            {
                allTriggers.Add(trigger);
            }
        }

        #endregion
    }
}
