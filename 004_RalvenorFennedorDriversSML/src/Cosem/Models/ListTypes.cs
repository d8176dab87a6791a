/*
 * An XML-serializable enum of list kinds whose only member, cosem, has value 0.
 */
#region Using Directives

using System;
using System.Xml.Serialization;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace = "http://tempuri.org/XMLSchema.xsd")]
    public enum ListTypes
    {
        cosem,
    }

}
