/*
 * Holds the response to a parameter request for XML serialization: the server id, a parameter tree
 * path and the returned SMLTree. Setters store the value before calling NotifyOfPropertyChange
 * with the property name. The display properties return fixed label pairs and read no data.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLGetProcParameterRes
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_GetProcParameter.Res")]
    [XmlRoot("SML_GetProcParameterRes")]
    [Serializable]
    public class SMLGetProcParameterRes : SMLDataResponse
    {
        #region Display values

        /// <summary>
        /// It has only a getter, so XmlSerializer leaves it out of the XML even without XmlIgnore.
        /// </summary>
        public override NamedValue NValResponse
        {
            get { return new NamedValue("Response", "SMLGetProcParameterRes"); }
        }

        #endregion

        #region XML elements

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

        /// <summary>
        /// Helper to make pathEntries visible as an array to outside world
        /// </summary>
        [XmlIgnore]
        public SMLTreePath[] SMLTreePathList
        {
            get
            {
                // As in the request, parameterTreePath must be non-null before this is read.
                // Entries are wrapped in order and share their byte arrays with the path.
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
            // A label pair only; the path entries are not rendered into it.
            get { return new NamedValue("parameterTreePath", "path_Entries", ""); }
        }


        private byte[][] _parameterTreePath;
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

        [XmlIgnore]
        public NamedValue NValParameterTree
        {
            // A label pair only; the tree's content is not rendered here.
            get { return new NamedValue("parameterTree", "parameterTree", ""); }
        }

        private SMLTree _parameterTree;
        /// <summary>
        /// It has no XmlElement attribute, so it is written as an element named parameterTree,
        /// using SMLTree's own XML mapping.
        /// </summary>
        public SMLTree parameterTree
        {
            get { return _parameterTree; }
            set
            {
                _parameterTree = value;
                this.NotifyOfPropertyChange("parameterTree");
            }
        }

        #endregion
    }
}
