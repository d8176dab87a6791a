/*
 * Groups CosemCommand items under a name and a header for XML serialization, with each command
 * written as a repeated CosemCommands element.
 */
using System.Xml.Serialization;


namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    public class CosemCommandGroup : CosemCmdBase
    {
        private CosemCommand[] _CosemCommands;
        private string _Name;
        private string _Header;

        public CosemCommandGroup()
        {

        }

        /// <summary>
        /// Unlike Header and Name, assigning this array raises no property change notification, so
        /// listeners are not told when the command list is replaced.
        /// </summary>
        [XmlElement("CosemCommands")]
        public CosemCommand[] CosemCommands
        {
            get { return _CosemCommands; }
            set { _CosemCommands = value; }
        }

        [XmlAttribute]
        public string Header
        {
            get { return _Header; }
            set { _Header = value; NotifyOfPropertyChange("Header"); }
        }

        [XmlAttribute]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyOfPropertyChange("Name"); }
        }
    }
}
