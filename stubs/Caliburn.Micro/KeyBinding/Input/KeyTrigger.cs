// Stands in for Caliburn.Micro's KeyBinding sample KeyTrigger (Caliburn.Micro is not served by any
// registry; the KeyBinding sample classes were never a package).
namespace Caliburn.Micro.KeyBinding.Input
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    /// <summary>
    /// Fires when the element gets Key down while exactly Modifiers are held, passing the
    /// KeyEventArgs.
    /// </summary>
    public class KeyTrigger : TriggerBase<UIElement>
    {
        #region Properties

        public Key Key { get; set; }

        public ModifierKeys Modifiers { get; set; }

        #endregion

        #region Protected Methods

        protected override void OnAttached()
        {
            AssociatedObject.KeyDown += OnKeyDown;
        }

        #endregion

        #region Private Methods

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports the key as System and the real key in SystemKey.
            Key key = (e.Key == Key.System) ? e.SystemKey : e.Key;
            if (key == Key && Keyboard.Modifiers == Modifiers)
            {
                InvokeActions(e);
            }
        }

        #endregion
    }
}
