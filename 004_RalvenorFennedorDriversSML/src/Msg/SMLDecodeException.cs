namespace Ralvenor.Fennedor.Drivers.SML.Msg
{
    using Ralvenor.Fennedor.Drivers.SML.Properties;
    using System;

    /// <summary>
    /// Thrown when a received byte stream does not match the expected layout; the text is always
    /// prefixed with the base message from the resources.
    /// </summary>
    [global::System.Serializable]
    public class SMLDecodeException : Exception
    {
        /// <summary>
        ///  Constructs the Exception.
        /// </summary>
        public SMLDecodeException() : base(Resources.SMLDecodeException_Base) { }
        /// <summary>
        /// Constructs the Exception.
        /// </summary>
        /// <param name="message">Message added to base message.</param>
        public SMLDecodeException(string message) : base(Resources.SMLDecodeException_Base + ": " + message) { }

    }
}
