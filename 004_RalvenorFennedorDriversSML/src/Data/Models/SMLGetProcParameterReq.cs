/*
 * Holds a request for a parameter that XmlSerializer reads from and writes to XML. It carries a
 * server id, a username, a password, a parameter tree path given as byte arrays, and an attribute.
 * Each data property stores its value and then calls NotifyOfPropertyChange with its own name, so
 * observers that read the property during the notification see the new value. The properties
 * marked XmlIgnore are for display only: each read builds a fresh NamedValue, and none of them
 * appear in the XML. SMLTreePathList repackages the raw path for callers that want SMLTreePath
 * objects.
 */
using System;
using System.Xml.Serialization;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.SML.Data;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLGetProcParameterReq.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_GetProcParameter.Req")]
    [XmlRoot("SML_GetProcParameterReq")]
    [Serializable]
    public class SMLGetProcParameterReq : SMLDataRequest
    {
        #region Display values

        /// <summary>
        /// Fixed label pair naming the request type; it reads no field, so it is the same for every
        /// instance.
        /// </summary>
        [XmlIgnore]
        public override NamedValue NValRequest
        {
            get { return new NamedValue("Request", "SMLGetProcParameterReq"); }
        }

        #endregion

        [XmlIgnore]
        public NamedValue NValAttribute
        {
            // Shows the attribute bytes in two renderings, from EncodedStr and from
            // SMLUtilities.ToHexNibbles. It is recomputed on every read, so it follows later
            // changes to attribute.
            get { return new NamedValue("attribute", EncodedStr(this.attribute), SMLUtilities.ToHexNibbles(this.attribute)); }
        }

        #region XML elements

        /// <summary>
        /// DataType hexBinary makes XmlSerializer write and read these bytes as hexadecimal text
        /// instead of base64.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] serverId
        {
            get { return _serverId; }
            set
            {
                _serverId = value;
                this.NotifyOfPropertyChange("serverId");
            }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] username
        {
            get { return _username; }
            set
            {
                _username = value;
                this.NotifyOfPropertyChange("username");
            }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] password
        {
            get { return _password; }
            set
            {
                _password = value;
                this.NotifyOfPropertyChange("password");
            }
        }

        /// <summary>
        /// Helper to make pathEntries visible as an array to outside world
        /// </summary>
        [XmlIgnore]
        public SMLTreePath[] SMLTreePathList
        {
            get
            {
                // Needs parameterTreePath to be set, because foreach over a null array throws; an
                // empty path gives an empty array. Entries keep their order, and each SMLTreePath
                // holds the same byte array reference as its path entry. Example: a path of two
                // entries gives an array of two SMLTreePath objects.
                var ret = new System.Collections.Generic.List<SMLTreePath>();
                foreach(var e in parameterTreePath)
                {
                    ret.Add(new SMLTreePath{ path_entry = e});
                }

                return ret.ToArray();
            }
        }

        [XmlIgnore]
        public NamedValue NValParameterTreePath
        {
            // Only a label pair; it never reads parameterTreePath.
            get { return new NamedValue("parameterTreePath", "path_Entries", ""); }
        }

        private byte[][] _parameterTreePath;
        /// <summary>
        /// Each inner byte array is written as one path_Entry element in hex, inside an element
        /// named after the property.
        /// </summary>
        [XmlArrayItem("path_Entry", DataType = "hexBinary", IsNullable = false)]
        public byte[][] parameterTreePath
        {
            get { return _parameterTreePath; }
            set
            {
                _parameterTreePath = value;
                this.NotifyOfPropertyChange("parameterTreePath");
            }
        }

        private byte[] _attribute;
        [XmlElement(DataType = "hexBinary")]
        public byte[] attribute
        {
            get { return _attribute; }
            set
            {
                _attribute = value;
                this.NotifyOfPropertyChange("attribute");
            }
        }

        #endregion
    }
}
