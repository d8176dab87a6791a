using System;
using System.IO;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    public class CosemCmdListLoader
    {
        /// <summary>
        /// Returns null when the file's content cannot be deserialized; a missing file still throws
        /// from the FileStream constructor.
        /// </summary>
        public static CosemCommandGroupList DeserializeObject(string filename)
        {
            CosemCommandGroupList xml_serializable = null;

            using (FileStream fs = new FileStream(filename, FileMode.Open))
            {
                XmlSerializer xml = new XmlSerializer(typeof(CosemCommandGroupList));
                using (System.Xml.XmlReader xr = System.Xml.XmlReader.Create(fs))
                {
                    // Deserialization errors are swallowed here, so callers must check for a null
                    // result.
                    try
                    {
                        xml_serializable= (CosemCommandGroupList)xml.Deserialize(xr);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            
            return xml_serializable;
        }
    }
}
