/*
 * Reads an XML file into a CosemCommandGroupList using XmlSerializer. The file must exist and be
 * readable, because errors from opening it propagate to the caller, while any error during
 * deserialization makes the method return null.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    public class CosemCmdListLoader
    {
        public static CosemCommandGroupList DeserializeObject(string filename)
        {
            CosemCommandGroupList commandGroupList = null;

            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CosemCommandGroupList));
                using (System.Xml.XmlReader xr = System.Xml.XmlReader.Create(fs))
                {
                    try
                    {
                        // Any exception from malformed or mismatched XML is caught below, which
                        // leaves commandGroupList null for the caller to check.
                        commandGroupList= (CosemCommandGroupList)serializer.Deserialize(xr);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            
            return commandGroupList;
        }
    }
}
