/*
 * Defines the channel kinds (COM port, USB port, Ethernet) and the device interface kinds used by
 * the physical I/O layer, and publishes one static list for each. Every list entry pairs an enum
 * value with a display name from the localized Resources class and a bit count of 8. A selection
 * control can bind to either list and shows each entry as name(8) through ToString.
 */
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Models;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Properties;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO
{
    public enum ComChannels
    {
        COMPort = 0,
        USBPort = 1,
        Ethernet = 2
    }

    public enum DevInterfaces
    {
        OPT = 0,
        LMN = 1
    }


    public class SML105Phys
    {
        public static ComChannel[] ChannelList = new ComChannel[] {
                                                new ComChannel() {Channel = ComChannels.COMPort, ChannelName = Resources.EnumComChannels_COMPort, NumBits = 8 },
                                                new ComChannel() {Channel = ComChannels.USBPort, ChannelName = Resources.EnumComChannels_USBPort, NumBits = 8 },
                                                new ComChannel() {Channel = ComChannels.Ethernet, ChannelName = Resources.EnumComChannels_Ethernet, NumBits = 8 },
                                                        };
        public static DevInterface[] DevInterfaceList = new DevInterface[] {
                                                new DevInterface() {Interface = DevInterfaces.OPT, InterfaceName = Resources.EnumDevInterfaces_OPT, NumBits = 8 },
                                                new DevInterface() {Interface = DevInterfaces.LMN, InterfaceName = Resources.EnumDevInterfaces_LMN, NumBits = 8 },
                                                        };

 
    }
}
