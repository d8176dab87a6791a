using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// A COSEM value of a list type; the only choice is scaler and unit. Counterpart of the wire
    /// SML_CosemValue.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot("SML_CosemValue")]
    public class SMLCosemValue : SMLDataBase
    {
        private object _Item;

        [XmlElement("scaler_unit", typeof(SMLCosemValueScalerUnit))]
        public object Item
        {
            get { return _Item; }
            set
            {
                _Item = value;
                NotifyOfPropertyChange("Item");
            }
        }
    }

    /// <summary>
    /// Scaler and unit of a COSEM value. Counterpart of the wire SML_CosemScalerUnit.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot("SML_CosemScalerUnit")]
    public class SMLCosemValueScalerUnit : SMLDataBase
    {
        private sbyte? _scaler;
        private byte? _unit;

        public sbyte? scaler
        {
            get { return _scaler; }
            set
            {
                _scaler = value;
                NotifyOfPropertyChange("scaler");
            }
        }

        public byte? unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                NotifyOfPropertyChange("unit");
            }
        }
    }
}
