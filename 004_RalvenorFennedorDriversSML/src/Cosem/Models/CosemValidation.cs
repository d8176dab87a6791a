/*
 * Describes one validation rule for a COSEM field, made of an id and a pattern. Both are
 * serialized as XML attributes and raise change notifications from CosemCmdBase.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    [Serializable()]
    [XmlType(Namespace = "http://tempuri.org/XMLSchema.xsd")]
    public class CosemValidation : CosemCmdBase
    {
        private string _Id;
        private string _Pattern;

        public CosemValidation()
        {
        }

        [XmlAttributeAttribute()]
        public string Id
        {
            get { return this._Id; }
            set
            {
                _Id = value;
                NotifyOfPropertyChange("Id");
            }
        }

        /// <summary>
        /// Stored as given; nothing here checks or applies the pattern.
        /// </summary>
        [XmlAttributeAttribute()]
        public string Pattern
        {
            get { return this._Pattern; }
            set
            {
                this._Pattern = value;
                NotifyOfPropertyChange("Pattern");
            }
        }
    }
}
