#region Using Directives
using System;
using System.Xml.Serialization;
#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    /// <remarks/>

    [Serializable]
    [XmlType(Namespace = "http://tempuri.org/XMLSchema.xsd")]
    public enum SMLTypes
    {

        /// <remarks/>
        valByteList = 0,

        /// <remarks/>
        valVisibleString = 1,

        /// <remarks/>
        valBoolean = 2,

        /// <remarks/>
        valUnsigned8 = 3,

        /// <remarks/>
        valUnsigned16 = 4,

        /// <remarks/>
        valUnsigned32 = 5,

        /// <remarks/>
        valUnsigned64 = 6,

        /// <remarks/>
        valInteger8 = 7,

        /// <remarks/>
        valInteger16 = 8,

        /// <remarks/>
        valInteger32 = 9,

        /// <remarks/>
        valInteger64 = 10,

        /// <remarks/>
        valScalerUnit = 11,

        /// <remarks/>
        valAnyDataType = 12, // as variant jede beliebige Komponente

        /// <summary>
        /// The following kinds are octet strings, written and shown as hex text.
        /// </summary>
        OBIS = 13,

        /// <remarks/>
        LogicalName = 14,

        /// <remarks/>
        Seconds = 15,

        /// <remarks/>
        CosemDate = 16,

        /// <remarks/>
        CosemDateTime = 17,

        /// <remarks/>
        CosemTime = 18,

        /// <remarks/>
        CosemMeterId = 19,

        /// <remarks/>
        ServerId = 20,

        /// <summary>
        /// An unsigned integer of FieldSize bytes.
        /// </summary>
        SMLTypeUnsigned = 21,
    }
}
