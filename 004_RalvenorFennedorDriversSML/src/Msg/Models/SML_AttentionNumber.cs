using System.Collections.Generic;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Table 16: List of error numbers (attention numers)
    /// </summary>
    public static class SML_AttentionNumber
    {
        /// <summary>
        /// Public catalog
        /// </summary>
        public static Dictionary<long, string> Catalog = new Dictionary<long, string>
        {
            {0x81_81_C7_C7_E0_00,"Start of application specific error numbers"},
            {0x81_81_C7_C7_FC_FF, "end of application specific error numbers"},
            {0x81_81_C7_C7_FD_00, "Ok acknowledge"},
            {0x81_81_C7_C7_FD_01, "Request will be later done. Result will transmitted as Response-without-Request"},
            {0x81_81_C7_C7_FE_00, "Unknwon error"},
            {0x81_81_C7_C7_FE_01, "Invalid SML-Identifier"},
            {0x81_81_C7_C7_FE_02, "Invalid username or password"},
            {0x81_81_C7_C7_FE_03, "Destination address 'serverId' not available"},
            {0x81_81_C7_C7_FE_04, "Request 'reqFileId' not available"},
            {0x81_81_C7_C7_FE_05, "One or more destination attributes not writable"},
            {0x81_81_C7_C7_FE_06, "One or more destination attributes not readable"},
            {0x81_81_C7_C7_FE_07, "Communication with metering point faulty"},
            {0x81_81_C7_C7_FE_08, "Invalid raw data"},
            {0x81_81_C7_C7_FE_09, "Value out of range"},
            {0x81_81_C7_C7_FE_0A, "request not done"},
            {0x81_81_C7_C7_FE_0B, "Checksum error"},
            {0x81_81_C7_C7_FE_0C, "Broadcast not supported"},
            {0x81_81_C7_C7_FE_0D, "Unexpected SML-Message"},
            {0x81_81_C7_C7_FE_0E, "Unknonw object in load profile"},
            {0x81_81_C7_C7_FE_0F, "Data type not supported"},
            {0x81_81_C7_C7_FE_10, "Optional element not supported"},
            {0x81_81_C7_C7_FE_11, "Requested profil without entries"},
            {0x81_81_C7_C7_FE_12, "End date before start date"},
            {0x81_81_C7_C7_FE_13, "There are datas, but not in requested range"},
            {0x81_81_C7_C7_FE_14, "SML file without SLM-Close"},
            {0x81_81_C7_C7_FE_15, "Profile temporarily not available"}
        };
    }
}
