/*
 * XML-serializable node of a parameter tree. Each node has a parameter name in bytes, an optional
 * value and child nodes of the same type, so a whole tree nests through child_List. The NVal
 * properties are XmlIgnore'd; they build labelled display pairs and are never written to XML. Each
 * setter raises a change notification.
 */
using System;
using System.Xml.Serialization;


namespace Ralvenor.Fennedor.Drivers.SML.Data.Models

{
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot(ElementName = "SML_Tree")]
    public class SMLTree : SMLDataBase
    {
        private byte[] _parameterName;
        private SMLProcParValue _parameterValue;
        private SMLTree[] _child_List;

        [XmlIgnore]
        public NamedValue NValParameterName
        {
            get
            {
                // The name bytes are shown through the base class's ToObis.
                return new NamedValue("parameterName",
                    ToObis(this.parameterName));
            }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] parameterName
        {
            get { return _parameterName; }
            set
            {
                _parameterName = value;
                NotifyOfPropertyChange("parameterName");
            }
        }

        /// <summary>
        /// Shows ConstNA when parameterValue is null, as a node that has only children.
        /// </summary>
        [XmlIgnore]
        public NamedValue NValParameterValue
        {
            get
            {
                return new NamedValue("parameterValue",
                    parameterValue != null ? parameterValue.ToString() : ConstNA);
            }
        }

        public SMLProcParValue parameterValue
        {
            get { return _parameterValue; }
            set
            {
                _parameterValue = value;
                NotifyOfPropertyChange("parameterValue");
            }
        }

        [XmlIgnore]
        public NamedValue NValChildList
        {
            get
            {
                // This gives a fixed label, not the children's content; to show the children,
                // callers must walk child_List.
                return new NamedValue("child_List", "child_List");
            }
        }

        /// <summary>
        /// Each child is written as a tree_Entry element inside the child_List element.
        /// </summary>
        [XmlArrayItem("tree_Entry", IsNullable = false)]
        public SMLTree[] child_List
        {
            get { return _child_List; }
            set
            {
                _child_List = value;
                NotifyOfPropertyChange("child_List");
            }
        }

    }
}
