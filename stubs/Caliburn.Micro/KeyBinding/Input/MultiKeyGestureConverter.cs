// Stands in for Caliburn.Micro's KeyBinding sample MultiKeyGestureConverter (Caliburn.Micro is not
// served by any registry; the KeyBinding sample classes were never a package).
namespace Caliburn.Micro.KeyBinding.Input
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Input;

    /// <summary>
    /// Converts "Ctrl+Shift+F3" (sequences separated by ',', each of '+'-joined modifiers
    /// Ctrl/Control, Shift, Alt, Win/Windows and key names) into a MultiKeyGesture.
    /// </summary>
    public class MultiKeyGestureConverter : TypeConverter
    {
        #region Fields

        private static readonly KeyConverter _KeyConverter = new KeyConverter();

        #endregion

        #region Public Methods

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            List<KeySequence> sequences = new List<KeySequence>();
            foreach (string sequenceText in text.Split(','))
            {
                ModifierKeys modifiers = ModifierKeys.None;
                List<Key> keys = new List<Key>();
                foreach (string part in sequenceText.Split('+'))
                {
                    string token = part.Trim();
                    switch (token.ToLowerInvariant())
                    {
                        case "ctrl":
                        case "control":
                            modifiers |= ModifierKeys.Control;
                            break;
                        case "shift":
                            modifiers |= ModifierKeys.Shift;
                            break;
                        case "alt":
                            modifiers |= ModifierKeys.Alt;
                            break;
                        case "win":
                        case "windows":
                            modifiers |= ModifierKeys.Windows;
                            break;
                        default:
                            keys.Add((Key)_KeyConverter.ConvertFrom(context, CultureInfo.InvariantCulture, token));
                            break;
                    }
                }
                sequences.Add(new KeySequence(modifiers, keys));
            }
            return new MultiKeyGesture(sequences);
        }

        #endregion
    }
}
