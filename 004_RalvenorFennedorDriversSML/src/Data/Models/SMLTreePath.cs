/*
 * Holds one tree path entry as bytes and shows it as a named value carrying both the base class's
 * encoded string and SMLUtilities' hex nibbles. The bytes are XmlIgnore'd, so XmlSerializer writes
 * nothing for them.
 */
using System.Xml.Serialization;

using Ralvenor.Fennedor.Drivers.SML.Utilities;


namespace Ralvenor.Fennedor.Drivers.SML.Data.Models

{
    public class SMLTreePath : SMLDataBase
    {
        private byte[] _path_entry;

        [XmlIgnore]
        public NamedValue NValPathEntry
        {
            get
            {
                return new NamedValue("path_entry",
                    this.EncodedStr(this.path_entry),
                    SMLUtilities.ToHexNibbles(this.path_entry));
            }
        }

        [XmlIgnore]
        public byte[] path_entry
        {
            get { return _path_entry; }
            set
            {
                _path_entry = value;
                NotifyOfPropertyChange("path_entry");
            }
        }

    }
}
