#region Using Directives

using System;
using System.Xml.Serialization;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace = "http://tempuri.org/XMLSchema.xsd")]
    public enum AccessTypes
    {
        /// <summary>
        /// Names are the XML text, so renaming them changes the serialized form.
        /// </summary>
        r, // Read
        w, // Write 
        rw,  // read and write
        x, // exec
        NONE, // no access
    }
}
