/*
 * Reads and writes the two XML files of a registration, registration-data.xml and
 * registration-key.xml, in one folder using XmlSerializer. A read returns null both when the file
 * is absent and when it can't be deserialized. A write lets IO and serialization exceptions reach
 * the caller.
 */
using Ralvenor.Fennedor.Libraries.Providers.Registration.Model;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Libraries.Providers.Registration
{
    internal class RalvenorRegistrationFile
    {
        private const string CONST_REGISTRATION_DATA_FILE = "registration-data.xml";
        private const string CONST_REGISTRATION_KEY_FILE = "registration-key.xml";

        /// <summary>
        /// This field is static and shared by all instances. The last constructor call repoints
        /// every existing handler to its folder.
        /// </summary>
        private static string _registrationFilesPath;

        public RalvenorRegistrationFile(string registrationFilesPath)
        {
            _registrationFilesPath = registrationFilesPath;
        }


        /// <summary>
        /// Call this before the first write, because StreamWriter throws when the folder does not
        /// exist.
        /// </summary>
        internal void CreateDirectoryIfNotExisting()
        {
            if (!Directory.Exists(_registrationFilesPath))
            {
                Directory.CreateDirectory(_registrationFilesPath);
            }
        }

        #region registration data
        internal RalvenorRegistrationData ReadRegistrationDataFile()
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(RalvenorRegistrationData));
                string filepath = GetRegistrationDataFile();
                // Testing first makes an absent file an ordinary null result rather than an
                // exception.
                if (!File.Exists(filepath))
                {
                    return null;
                }

                using (StreamReader reader = new StreamReader(filepath))
                {
                    return (RalvenorRegistrationData)deserializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                // Any read or XML error, including a malformed file, is also reported as null,
                // which the checker treats as not registered.
                return null;
            }
        }

        internal void WriteRegistrationDataFile(RalvenorRegistrationData data)
        {
            string filepath = GetRegistrationDataFile();
            WriteRegistrationDataFile(data, filepath);
        }
        #endregion

        #region registration key
        internal RalvenorRegistrationKey ReadRegistrationKeyFile()
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(RalvenorRegistrationKey));
                string filepath = GetRegistrationKeyFile();
                if (!File.Exists(filepath))
                {
                    return null;
                }

                using (StreamReader reader = new StreamReader(filepath))
                {
                    return (RalvenorRegistrationKey)deserializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal void WriteRegistrationKeyFile(RalvenorRegistrationKey data)
        {
            XmlSerializer ser = new XmlSerializer(typeof(RalvenorRegistrationKey));
            // StreamWriter replaces an existing file, so a rewritten key fully overwrites the
            // previous one.
            using (StreamWriter wr = new StreamWriter(GetRegistrationKeyFile()))
            {
                ser.Serialize(wr, data);
            }
        }
        #endregion

        /// <summary>
        /// Shares the serializer code with the public overload, which supplies the standard
        /// data-file path.
        /// </summary>
        private void WriteRegistrationDataFile(RalvenorRegistrationData data, string filepath)
        {
            XmlSerializer ser = new XmlSerializer(typeof(RalvenorRegistrationData));
            using (StreamWriter wr = new StreamWriter(filepath))
            {
                ser.Serialize(wr, data);
            }
        }

        private string GetRegistrationDataFile()
        {
            return Path.Combine(_registrationFilesPath, CONST_REGISTRATION_DATA_FILE);
        }

        private string GetRegistrationKeyFile()
        {
            return Path.Combine(_registrationFilesPath, CONST_REGISTRATION_KEY_FILE);
        }
    }
}
