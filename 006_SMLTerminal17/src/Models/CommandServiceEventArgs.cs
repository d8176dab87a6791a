/*
 * Event payload carrying a COSEM command, its access type, an SML file, a request flag, XML text
 * and a run id range.
 */
namespace SMLTerminal17.Models
{
    using System;

    using Ralvenor.Fennedor.Drivers.SML.Cosem;
    using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;
    using Ralvenor.Fennedor.Drivers.SML.Data.Models;

    public class CommandServiceEventArgs : EventArgs
    {
        public CommandServiceEventArgs()
        {
            // Preallocated with two zero entries so handlers can read indexes 0 and 1 without a
            // null check; the setter can replace it with an array of any length.
            this.RunIdRange = new ulong[2];
        }

        public CosemCommand CosemCommand { get; set; }

        public CosemAccessTypes CosemAccess { get; set; }

        public SMLFile SMLFile { get; set; }

        public bool IsRequest { get; set; }

        public string XmlText { get; set; }

        public ulong[] RunIdRange { get; set; }
    }
}
