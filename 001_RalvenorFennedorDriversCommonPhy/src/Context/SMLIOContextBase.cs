/*
 * Settings every channel context shares: whether CloseCommunication may close the channel, and the
 * receive timeout in milliseconds.
 */
namespace Ralvenor.Fennedor.Drivers.CommonPhyIO.Context
{
    public class SMLIOContextBase
    {
        public bool IsCloseDeactivated { get; set; }
        public int ReceiveTimeout { get; set; }

    }
}
