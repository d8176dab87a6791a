/*
 * Entry of SML105Phys.DevInterfaceList that pairs a DevInterfaces value with a display name and a
 * bit count. ToString gives the name with the bits in parentheses, such as Name(8).
 */
using System;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO.Models
{
    public class DevInterface
    {
        public DevInterfaces Interface { get; set; }
        public String InterfaceName { get; set; }
        public int NumBits { get; set; }

        public override string ToString()
        {
            return String.Format("{0}({1})", InterfaceName, NumBits);
        }
    }
}
