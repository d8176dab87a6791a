using System;
using System.Collections.Generic;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models.Context
{
    /// <summary>
    /// Conversation state for a request/response exchange. The arrays are kept empty rather than
    /// null after Reset.
    /// </summary>
    public class ContextAttached : ContextBase
    {
        /// <summary>
        /// fist transaction ID of a SML_file
        /// </summary>
        public string FirstTranssactionID { get; set; }
        /// <summary>
        /// List of SML_Request objects in a send SML_file
        /// </summary>
        public SML_Request[] RequestMessages { get; set; }
        /// <summary>
        /// Send SML_file object
        /// </summary>
        public SML_File SMLFileRequest { get; set; }
        /// <summary>
        /// List of SML_Response objects to a send SML_file
        /// </summary>
        public SML_Response[] ResponesMessages { get; set; }
        /// <summary>
        /// Received SML_file object
        /// </summary>
        public SML_File SMLFileReceived { get; set; }
        /// <summary>
        /// Byte array of bytes to be send for transmission
        /// escapes, filling bytes and crc16 are added
        /// </summary>
        public Byte[] PDUToSend { get; set; }
        /// <summary>
        /// Byte array of bytes received from the transmission
        /// escapes, filling bytes and crc16 has been removed
        /// and transmission checks have been successful
        /// </summary>
        public Byte[] PDUReceived { get; set; }
        /// <summary>
        /// for storage of exceptions that occured during a conversation
        /// </summary>
        public Exception Error { get; set; }

        public ContextAttached()
            : base()
        {

            IsAttached = true;
            // Reset sets every field so no property starts out null except the file objects and
            // Error.
            Reset();
        }

        /// <summary>
        /// Resets the context to a state like it would be when 
        /// the object was created. It may be used if someone wants
        /// to keep the decorations (eg. ServerID or FileID) but
        /// wants to clear the transmitted/received data.
        /// </summary>
        public void Reset()
        {
            // ServerID and FileID are deliberately left untouched here.
            FirstTranssactionID = "";
            RequestMessages = new SML_Request[0];
            SMLFileRequest = null;
            ResponesMessages = new SML_Response[0];
            SMLFileReceived = null;
            PDUToSend = new byte[0];
            PDUReceived = new byte[0];
            Error = null;
        }
    }

    public abstract class ContextBase
    {
        public bool IsAttached { get; protected set; }
        /// <summary>
        /// This may be a manufaturer specific serial number (eg. 0x0A000305055100ba)
        /// But it may also be a SML server identifier (eg. 101, 100, 32)
        /// </summary>
        public String ServerID { get; set; }
        /// <summary>
        /// Each external ID may use its own name space for numbering the files
        /// the combination of extID and filename must be unique
        /// </summary>
        public String FileID { get; set; }

        protected ContextBase()
        {

        }

    }

    /// <summary>
    /// Context for received data only, so it has no request fields.
    /// </summary>
    public class ContextUnattached : ContextBase
    {
        public SML_Response[] ResponesMessages { get; set; }
        /// <summary>
        /// Received SML_file object
        /// </summary>
        public SML_File SMLFileReceived { get; set; }
        /// <summary>
        /// Byte array of bytes to be send for transmission
        /// escapes, filling bytes and crc16 are added
        /// </summary>
        public Byte[] PDUToSend { get; set; }
        /// <summary>
        /// Byte array of bytes received from the transmission
        /// escapes, filling bytes and crc16 has been removed
        /// and transmission checks have been successful
        /// </summary>
        public Byte[] PDUReceived { get; set; }
        /// <summary>
        /// for storage of exceptions that occured during a conversation
        /// </summary>
        public Exception Error { get; set; }

        public ContextUnattached()
            : base()
        {

            IsAttached = false;
            Reset();
        }

        /// <summary>
        /// Resets the context to a state like it would be when 
        /// the object was created. It may be used if someone wants
        /// to keep the decorations (eg. ServerID or FileID) but
        /// wants to clear the transmitted/received data.
        /// </summary>
        public void Reset()
        {
            ResponesMessages = new SML_Response[0];
            SMLFileReceived = null;
            PDUToSend = new byte[0];
            PDUReceived = new byte[0];
            Error = null;
        }
    }
}
