using System;
using System.Linq;

namespace Ralvenor.Fennedor.Drivers.SML.Utilities
{
    /// <summary>
    /// Byte, hex text and time conversions used across the driver and the program.
    /// </summary>
    public static class SMLUtilities
    {
        #region Fields

        private static readonly DateTime _Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #endregion

        #region Hex

        /// <summary>
        /// Two upper-case hex digits per byte, in byte order, no separator; empty for null.
        /// </summary>
        public static string ToHexNibbles(this byte[] bytes)
        {
            return (bytes == null) ? string.Empty : Convert.ToHexString(bytes);
        }

        /// <summary>
        /// Bytes of a hex text with two digits per byte and no separator.
        /// </summary>
        /// <exception cref="FormatException">Odd length or a character that is no hex digit.</exception>
        public static byte[] ToByteArray(this string hex)
        {
            return Convert.FromHexString(hex);
        }

        /// <summary>
        /// True when both arrays hold the same bytes (or both are null).
        /// </summary>
        public static bool CompareByteArry(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;

            return a.SequenceEqual(b);
        }

        #endregion

        #region Time

        /// <summary>
        /// Unix seconds (UTC) of a time; a time of unspecified kind counts as UTC.
        /// </summary>
        public static uint GetSecondsSince1970(DateTime time)
        {
            DateTime utc = (time.Kind == DateTimeKind.Local) ? time.ToUniversalTime() : time;
            return (uint)(utc - _Epoch).TotalSeconds;
        }

        /// <summary>
        /// UTC time of Unix seconds.
        /// </summary>
        public static DateTime GetFromSecondsSince1970(uint seconds)
        {
            return _Epoch.AddSeconds(seconds);
        }

        #endregion
    }
}
