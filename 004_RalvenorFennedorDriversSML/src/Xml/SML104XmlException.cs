using System;

namespace Ralvenor.Fennedor.Drivers.SML.Xml
{
    /// <summary>
    /// SML xml service exception
    /// </summary>
    [Serializable]
    public class SML104XmlException : Exception
    {
        /// <summary>
        /// The default message reads "SML cosem exception" instead of the xml prefix used by the
        /// other constructor.
        /// </summary>
        public SML104XmlException()
            : base("SML cosem exception")
        {
        }

        /// <summary>
        /// Every message gets the "SML xml exception: " prefix, e.g. "SML xml exception: Invalid
        /// XML request".
        /// </summary>
        public SML104XmlException(string message)
            : base("SML xml exception: " + message)
        {
        }
    }
}
