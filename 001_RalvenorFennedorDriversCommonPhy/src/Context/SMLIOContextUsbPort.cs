/*
 * Settings that SMLIOUsbPort.Setup copies onto its DriverFTDI object. DataBits defaults to 8 and
 * Baudrate to 19200 when they are left unset.
 */
using System.IO.Ports;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO.Context
{
    public class SMLIOContextUsbPort : SMLIOContextBase
    {
        public string PortName { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; } = 8;
        public int Baudrate { get; set; } = 19200;
        public int BaudrateSwitchTime { get; set; }
        public bool ServerMode { get; set; }
    }
}
