/*
 * Settings for SMLIOEthernet.Setup. In client mode, Server must be a literal IP address for
 * IPAddress.Parse.
 */
namespace Ralvenor.Fennedor.Drivers.CommonPhyIO.Context
{
    public class SMLIOContextEthernet : SMLIOContextBase
    {
        public string Server { get; set; }
        public int Port { get; set; }
        public bool ServerMode { get; set; }
    }
}
