using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Shared constants and a four-byte buffer for escape sequences; Encode and Decode must be
    /// overridden.
    /// </summary>
    public class SMLEscBase
    {
        #region Constants

        public const byte ConstESC = 0x1B;
        public const byte ConstESCBeginMessageVersion1 = 0x1;
        public const byte ConstESCBeginBlockVersion2 = 0x2;
        public const byte ConstESCSetTimeoutVersion2 = 0x3;
        public const byte ConstESCSetBlockSizeVersion2 = 0x4;
        public const byte ConstESCEndMessage = 0x1a;

        /// <summary>
        /// Every escape sequence handled here occupies exactly four bytes, which sizes escSequence.
        /// </summary>
        public const int ConstESCLength = 4;

        public enum ESCSequences
        {
 	        NoESCFound,                 ///< ESC Sequence not found
			NoESCFoundEndOfStream,      ///< no ESC Sequence and end of stream
            BeginMessageVersion1,       ///< VERSION 1 - Start Message
            BeginBlockVersion2,         ///< VERSION 2 - Start Block 
            SetTimeoutVersion2,         ///< VERSION 2 - The maximum time in seconds the Meter/Host device shall wait after transmitting the an ESC sequence. After the time specified expires the Meter/Host device may assume the ESC sequence will not be unsupported.
            SetBlockSizeVersion2,       ///< VERSION 2 - Specifies the block size in bytes of an SML file
            EndMessage                  ///< End Message ESC Sequence
        };


        #endregion

        #region Properties

        protected byte[] escSequence;

        #endregion

        #region Constructors
        public SMLEscBase()
        {
            // Always allocated at the fixed length, so derived classes can index bytes 0 to 3
            // without checks.
            escSequence = new byte[ConstESCLength];
        }

        #endregion

        public virtual MemoryStream Encode()
        {
            throw new System.NotImplementedException("Base class method called");
        }

        public virtual void Decode(MemoryStream stream)
        {
            throw new System.NotImplementedException("Base class method called");
        }

    }
}
