// Stands in for Caliburn.Micro's KeyBinding sample MultiKeyGesture and KeySequence (Caliburn.Micro
// is not served by any registry; the KeyBinding sample classes were never a package).
namespace Caliburn.Micro.KeyBinding.Input
{
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// One step of a gesture: modifiers held while the keys are pressed.
    /// </summary>
    public class KeySequence
    {
        #region Constructors

        public KeySequence(ModifierKeys modifiers, IList<Key> keys)
        {
            Modifiers = modifiers;
            Keys = keys;
        }

        #endregion

        #region Properties

        public ModifierKeys Modifiers { get; private set; }

        public IList<Key> Keys { get; private set; }

        #endregion
    }

    /// <summary>
    /// A key gesture of one or more sequences (made by MultiKeyGestureConverter).
    /// </summary>
    public class MultiKeyGesture
    {
        #region Constructors

        public MultiKeyGesture(IList<KeySequence> keySequences)
        {
            KeySequences = keySequences;
        }

        #endregion

        #region Properties

        public IList<KeySequence> KeySequences { get; private set; }

        #endregion
    }
}
