/*
 * Lists the validation kinds passed to ISMLCosemService.Validate: none, regex, list and range.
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
    public enum FieldValidationTypes
    {
        none,
        regex,
        list,
        range,
    }
}
