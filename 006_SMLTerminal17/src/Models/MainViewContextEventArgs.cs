/*
 * Plain data bag holding a COSEM command, an array of messages, an SML file, the access type and a
 * request flag. It does not derive from EventArgs and raises no change notifications.
 */
namespace SMLTerminal17.Models
{
    using Ralvenor.Fennedor.Drivers.SML.Cosem;
    using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;
    using Ralvenor.Fennedor.Drivers.SML.Data.Models;

    public class MainViewContextEventArgs
    {
        public MainViewContextEventArgs()
        {
        }

        public CosemCommand CosemCmd { get; set; }

        public object[] Messages { get; set; }

        public SMLFile SMLFile { get; set; }

        public CosemAccessTypes CosemAccess { get; set; }

        public bool IsRequest { get; set; }
    }
}
