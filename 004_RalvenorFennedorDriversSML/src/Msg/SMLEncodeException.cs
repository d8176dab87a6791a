namespace Ralvenor.Fennedor.Drivers.SML.Msg
{
    using Ralvenor.Fennedor.Drivers.SML.Properties;
    using System;

    /// <summary>
    /// Thrown when an object cannot be turned into bytes, for example a mandatory member without a
    /// value; the text always starts with the base message from the resources.
    /// </summary>
    [global::System.Serializable]
    public class SMLEncodeException : Exception
    {
        /// <summary>
        ///  Constructs the Exception.
        /// </summary>
        public SMLEncodeException() : base(Resources.SMLEncodeException_Base) { }
        /// <summary>
        /// Constructs the Exception.
        /// </summary>
        /// <param name="message">Message added to base message.</param>
        public SMLEncodeException(string message) : base(Resources.SMLEncodeException_Base + ": " + message)
        {
        }
    }
}
