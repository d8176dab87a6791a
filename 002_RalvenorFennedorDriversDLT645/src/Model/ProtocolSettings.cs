/*
 * Selects the link type; Optical gives different address bytes in every request than any other
 * channel.
 */
namespace Ralvenor.Fennedor.Drivers.DLT645.Model
{
    public enum ComChannelType
    {
        Optical = 0,
        RS485 = 1
    }

    public class ProtocolSettings
    {
        public ComChannelType ComChannel { get; set; }
    }
}
