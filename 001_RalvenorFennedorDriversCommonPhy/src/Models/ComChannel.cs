/*
 * Entry of SML105Phys.ChannelList that pairs a ComChannels value with a display name and a bit
 * count. ToString gives the name with the bits in parentheses, such as Name(8).
 */
using System;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO.Models
{
    public class ComChannel
    {
        public ComChannels Channel { get; set; }
        public String ChannelName { get; set; }
        public int NumBits { get; set; }

        public override string ToString()
        {
            return String.Format("{0}({1})", ChannelName, NumBits);
        }
    }
}
