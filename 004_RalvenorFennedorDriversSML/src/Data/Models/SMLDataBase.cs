using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using Ralvenor.Fennedor.Drivers.SML.Utilities;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// Base of every SML data model: change notices for the views and the text helpers the models
    /// use for display. It has no serialized property of its own, so it adds nothing to the XML.
    /// </summary>
    [Serializable]
    public class SMLDataBase : INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// Text shown when a choice holds no value.
        /// </summary>
        public const string ConstUnknown = "unknown";

        /// <summary>
        /// Text shown for a missing list entry field.
        /// </summary>
        public const string ConstNA = "n/a";

        #endregion

        #region Fields

        private bool _IsSelected;

        /// <summary>
        /// Unit texts by DLMS/COSEM unit code (IEC 62056-62); 255 is "no unit".
        /// </summary>
        private static readonly Dictionary<byte, string> _UnitTexts = new Dictionary<byte, string>
        {
            {1, "a"}, {2, "mo"}, {3, "wk"}, {4, "d"}, {5, "h"}, {6, "min"}, {7, "s"}, {8, "°"},
            {9, "°C"}, {10, "currency"}, {11, "m"}, {12, "m/s"}, {13, "m³"}, {14, "m³"}, {15, "m³/h"},
            {16, "m³/h"}, {17, "m³/d"}, {18, "m³/d"}, {19, "l"}, {20, "kg"}, {21, "N"}, {22, "Nm"},
            {23, "Pa"}, {24, "bar"}, {25, "J"}, {26, "J/h"}, {27, "W"}, {28, "VA"}, {29, "var"},
            {30, "Wh"}, {31, "VAh"}, {32, "varh"}, {33, "A"}, {34, "C"}, {35, "V"}, {36, "V/m"},
            {37, "F"}, {38, "Ω"}, {39, "Ωm²/m"}, {40, "Wb"}, {41, "T"}, {42, "A/m"}, {43, "H"},
            {44, "Hz"}, {45, "1/(Wh)"}, {46, "1/(varh)"}, {47, "1/(VAh)"}, {48, "V²h"}, {49, "A²h"},
            {50, "kg/s"}, {51, "S"}, {52, "K"}, {53, "1/(V²h)"}, {54, "1/(A²h)"}, {55, "1/m³"},
            {56, "%"}, {57, "Ah"}, {60, "Wh/m³"}, {61, "J/m³"}, {62, "Mol %"}, {63, "g/m³"},
            {64, "Pa s"}, {65, "J/kg"}, {70, "dBm"}, {71, "dBµV"}, {72, "dB"}, {255, ""},
        };

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        public void NotifyOfPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region View

        /// <summary>
        /// Selection state of a row in a view; not part of the XML.
        /// </summary>
        [XmlIgnore]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                NotifyOfPropertyChange("IsSelected");
            }
        }

        #endregion

        #region Text helpers

        /// <summary>
        /// OBIS text of a 6-byte object name, decimal "A-B:C.D.E.F" (e.g. "1-0:96.1.0.255").
        /// Other lengths are shown as hex nibbles, null as an empty text.
        /// </summary>
        /// <param name="obis">The object name.</param>
        /// <returns>The readable text.</returns>
        public static string ToObis(byte[] obis)
        {
            if (obis == null)
                return string.Empty;

            if (obis.Length != 6)
                return obis.ToHexNibbles();

            return string.Format("{0}-{1}:{2}.{3}.{4}.{5}", obis[0], obis[1], obis[2], obis[3], obis[4], obis[5]);
        }

        /// <summary>
        /// Readable text of an id: the text itself when every byte is printable, else hex nibbles.
        /// </summary>
        /// <param name="bytes">The id bytes.</param>
        /// <returns>The readable text; empty for null.</returns>
        public string EncodedStr(byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;

            foreach (byte b in bytes)
            {
                if (b < 0x20 || b > 0x7E)
                    return bytes.ToHexNibbles();
            }

            return SMLStringEncoding.GetString(bytes);
        }

        /// <summary>
        /// Signature bytes as hex nibbles; empty for null.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <returns>The hex text.</returns>
        public string GetSignatureStr(byte[] signature)
        {
            return signature.ToHexNibbles();
        }

        /// <summary>
        /// Status word as hex in the width of its type, e.g. (byte)5 gives "0x05"; empty for null.
        /// </summary>
        /// <param name="status">Boxed byte, ushort, uint or ulong, or null.</param>
        /// <returns>The status text.</returns>
        public string FormattedStatus(object status)
        {
            if (status is byte)
                return "0x" + ((byte)status).ToString("X2");
            if (status is ushort)
                return "0x" + ((ushort)status).ToString("X4");
            if (status is uint)
                return "0x" + ((uint)status).ToString("X8");
            if (status is ulong)
                return "0x" + ((ulong)status).ToString("X16");

            return string.Empty;
        }

        /// <summary>
        /// Value with the scaler applied (value × 10^scaler) and the unit text of the unit code.
        /// Byte lists are shown as hex nibbles, other kinds by their own text; null gives empty
        /// texts.
        /// </summary>
        /// <param name="value">Boxed value: bool, byte[], an integer type, SMLListType or null.</param>
        /// <param name="scaler">Power of ten, or null.</param>
        /// <param name="unit">DLMS unit code, or null.</param>
        /// <returns>The value text and the unit text.</returns>
        public (string Value, string Unit) GetScaledValue(object value, sbyte? scaler, byte? unit)
        {
            string unitText = string.Empty;
            if (unit.HasValue)
            {
                if (!_UnitTexts.TryGetValue(unit.Value, out unitText))
                    unitText = unit.Value.ToString(CultureInfo.InvariantCulture);
            }

            string valueText;
            if (value == null)
            {
                valueText = string.Empty;
            }
            else if (value is byte[])
            {
                valueText = ((byte[])value).ToHexNibbles();
            }
            else if (value is sbyte || value is short || value is int || value is long ||
                     value is byte || value is ushort || value is uint || value is ulong)
            {
                decimal scaled = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                for (int i = 0; i < Math.Abs(scaler ?? 0); i++)
                {
                    scaled = (scaler > 0) ? scaled * 10 : scaled / 10;
                }
                valueText = scaled.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                valueText = value.ToString();
            }

            return (valueText, unitText);
        }

        #endregion
    }
}
