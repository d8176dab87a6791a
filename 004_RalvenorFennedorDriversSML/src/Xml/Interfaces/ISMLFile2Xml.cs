/*
 * Serializes an SMLFile into a string through its single Serialize method.
 */
#region Using Directives

using Ralvenor.Fennedor.Drivers.SML.Data.Models;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces
{
    public interface ISMLFile2Xml
    {
        string Serialize( SMLFile file );
    }
}
