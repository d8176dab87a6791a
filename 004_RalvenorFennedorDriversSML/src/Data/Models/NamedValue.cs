using System;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// A name and its display text, optionally with the hex form of the same bytes.
    /// </summary>
    [Serializable]
    public class NamedValue
    {
        #region Constructors

        /// <summary>
        /// Needed by XmlSerializer, which reflects over the models' NamedValue properties.
        /// </summary>
        public NamedValue()
        {
        }

        public NamedValue(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public NamedValue(string name, string value, string hex)
        {
            Name = name;
            Value = value;
            Hex = hex;
        }

        #endregion

        #region Properties

        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Hex form of the value's bytes, where the value came from bytes.
        /// </summary>
        public string Hex { get; set; }

        #endregion
    }
}
