/*
 * Exception raised by the SML XML code; both constructors prefix the message with "SML xml
 * exception", adding a colon and the caller's text when one is given.
 */
using System;

namespace Ralvenor.Fennedor.Drivers.SML.Xml
{
    /// <summary>
    /// SML xml service exception
    /// </summary>
    [Serializable]
    public class SML104XmlException : Exception
    {
        public SML104XmlException()
            : base("SML xml exception")
        {
        }

        public SML104XmlException(string message)
            : base("SML xml exception: " + message)
        {
        }
    }
}
