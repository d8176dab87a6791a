namespace Ralvenor.Fennedor.Drivers.SML.Msg
{
    using System;

    /// <summary>
    /// Raised for XML mapping problems; unlike the other two exceptions its base text is a fixed
    /// string, not a resource.
    /// </summary>
    [global::System.Serializable]
    public class SMLXmlException : Exception
    {
        /// <summary>
        ///  Constructs the Exception.
        /// </summary>
        public SMLXmlException() : base("SML xml exception") { }
        /// <summary>
        /// Constructs the Exception.
        /// </summary>
        /// <param name="message">Message added to base message.</param>
        public SMLXmlException(String message) : base("SML xml exception: " + message) { }

    }
}
