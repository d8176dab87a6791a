using System.Text;

namespace Ralvenor.Fennedor.Drivers.SML.Data
{
    /// <summary>
    /// Text encoding of SML octet strings shown or entered as text (ids, names): ISO-8859-1.
    /// Null stays null both ways.
    /// </summary>
    public static class SMLStringEncoding
    {
        public static byte[] GetBytes(string text)
        {
            return (text == null) ? null : Encoding.Latin1.GetBytes(text);
        }

        public static string GetString(byte[] bytes)
        {
            return (bytes == null) ? null : Encoding.Latin1.GetString(bytes);
        }
    }
}
