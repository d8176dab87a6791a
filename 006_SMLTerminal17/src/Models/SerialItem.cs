namespace SMLTerminal17.Models
{
    /// <summary>
    /// A serial port offered for selection: a COM port, or an FTDI USB device named by its serial
    /// number.
    /// </summary>
    public class SerialItem
    {
        /// <summary>
        /// Name the port is opened by
        /// </summary>
        public string Portname { get; set; }

        /// <summary>
        /// Text shown in the port lists
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Serial number of the device
        /// </summary>
        public string SerialNumber { get; set; }
    }
}
