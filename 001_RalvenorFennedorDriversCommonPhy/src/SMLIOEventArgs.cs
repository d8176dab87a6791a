/*
 * Event payload carrying received bytes and an error text. The one-argument constructor sets the
 * error to an empty string rather than null.
 */
using System;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO
{
    public class SMLIOEventArgs : EventArgs
    {
        public byte[] Bytes { get; set; }
        public string ErrorMsg { get; set; }

        public SMLIOEventArgs(byte[] bytes)
        {
            Bytes = bytes;
            ErrorMsg = string.Empty;
        }

        public SMLIOEventArgs(byte[] bytes, string errorMsg)
        {
            Bytes = bytes;
            ErrorMsg = errorMsg;
        }
    }
}
