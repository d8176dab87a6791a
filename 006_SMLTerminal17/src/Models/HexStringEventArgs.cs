namespace SMLTerminal17.Models
{
    using System;

    /// <summary>
    /// Event Args for HexString conversion
    /// </summary>
    public class HexStringEventArgs : EventArgs
    {
        public HexStringEventArgs()
        {
        }

        /// <summary>
        /// isHex tells whether strValue is written in hexadecimal.
        /// </summary>
        public HexStringEventArgs(byte[] byteValue, string strValue, bool isHex)
        {
            this.ByteValue = byteValue;
            this.StrValue = strValue;
            this.IsHex = isHex;
        }

        /// <summary>
        /// The raw byte value 
        /// </summary>
        public byte[] ByteValue { get; set; }

        /// <summary>
        /// The string value 
        /// </summary>
        public string StrValue { get; set; }

        /// <summary>
        /// Indicates that <see cref="StrValue"/> is an hexadecimal string.
        /// </summary>
        public bool IsHex { get; set; }
    }
}
