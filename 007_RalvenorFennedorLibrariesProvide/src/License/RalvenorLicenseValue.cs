/*
 * Holds the fields of one license and converts them to and from a MemoryStream in one of two wire
 * forms: compact JSON text for protocol V002, or a hand-packed byte layout for V000 and V001.
 * ToStream picks the form from ProtocolVersion, while FromStream tries JSON first and, if that
 * throws, rewinds and parses the byte layout. In the byte layout the writer and the reader walk
 * the same fixed field order, and the protocol-specific tail follows the two date strings, so both
 * sides must always be changed together. New instances default to V002 and therefore to JSON.
 */
using Newtonsoft.Json;
using System;
using System.Text;
using System.IO;

namespace Ralvenor.Fennedor.Libraries.Providers.License
{
    /// <summary>
    /// Plain data holder: every property is a bare get/set over its backing field with no
    /// validation, so the only range rules are those the byte layout imposes.
    /// </summary>
    public class RalvenorLicenseValue
    {
        /// <summary>
        /// Fixed byte count of the protocol tag in the byte layout; every ProtocolVersion constant
        /// below is exactly this long, and the V001 writer copies exactly this many bytes.
        /// </summary>
        private const int CONST_PROTOCOL_VERSION_STRING_LENGTH = 4;
        /// <summary>
        /// The writer emits no tag for this value, and the reader returns it for byte-layout
        /// streams that end after the last date or whose next bytes do not start with 'V'.
        /// </summary>
        public const string CONST_PROTOCOL_VERSION_DEPRECIATED = "V000";
        public const string CONST_PROTOCOL_VERSION_V001 = "V001";
        /// <summary>
        /// Latest protocol and the default for new instances; ToStream sends it through JSON, and
        /// the byte-layout switches do not accept it.
        /// </summary>
        public const string CONST_PROTOCOL_VERSION_V002 = "V002";


        /// <summary>
        /// Written as a single byte in the byte layout, so only underlying values 0 to 255
        /// round-trip; Functionality, InternalFeatures and the two V001 fields follow the same
        /// rule.
        /// </summary>
        private RalvenorLicenseProvider.LicenseTypes licType = RalvenorLicenseProvider.LicenseTypes.Demo;
        public RalvenorLicenseProvider.LicenseTypes LicType
        {
            get { return licType; }
            set { licType = value; }
        } 
        /// <summary>
        /// Written as four bytes in the machine's byte order by BitConverter, like ExpirationValue
        /// and RemainingValue.
        /// </summary>
        private int licVersion = 1;
        public int LicVersion
        {
            get { return licVersion; }
            set { licVersion = value; }
        } 
        /// <summary>
        /// Written as ASCII with a one-byte length prefix, so this and the other string fields must
        /// encode to at most 255 bytes; characters outside ASCII come back as '?'.
        /// </summary>
        private string product = string.Empty;
        public string Product
        {
            get { return product; }
            set { product = value; }
        }
        private string guid = string.Empty;
        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }
        private string version = string.Empty;
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        private string company = "unregistered";
        public string Company
        {
            get { return company; }
            set { company = value; }
        }
        private RalvenorLicenseProvider.LicenseFunctionalities functionality = RalvenorLicenseProvider.LicenseFunctionalities.Classic;
        public RalvenorLicenseProvider.LicenseFunctionalities Functionality
        {
            get { return functionality; }
            set { functionality = value; }
        }
        private RalvenorLicenseProvider.LicenseInternalFeatures internalFeatures = RalvenorLicenseProvider.LicenseInternalFeatures.none;
        public RalvenorLicenseProvider.LicenseInternalFeatures InternalFeatures
        {
            get { return internalFeatures; }
            set { internalFeatures = value; }
        }

        /// <summary>
        /// This field and RegistrationRequired travel only in JSON and in V001 byte streams; a V000
        /// stream leaves both at their defaults.
        /// </summary>
        private RalvenorLicenseProvider.LicenseHardwareRestrictions hardwareRestrictions = RalvenorLicenseProvider.LicenseHardwareRestrictions.none;
        public RalvenorLicenseProvider.LicenseHardwareRestrictions HardwareRestrictions
        {
            get { return hardwareRestrictions; }
            set { hardwareRestrictions = value; }
        }
        private RalvenorLicenseProvider.LicenseRegistrationRequired registrationRequired = RalvenorLicenseProvider.LicenseRegistrationRequired.no;
        public RalvenorLicenseProvider.LicenseRegistrationRequired RegistrationRequired
        {
            get { return registrationRequired; }
            set { registrationRequired = value; }
        }

        private int expirationValue = -1;
        public int ExpirationValue
        {
            get { return expirationValue; }
            set { expirationValue = value; }
        } 
        private int remainingValue = -1;
        public int RemainingValue
        {
            get { return remainingValue; }
            set { remainingValue = value; }
        }
        /// <summary>
        /// Dates travel in the byte layout as ASCII strings made by
        /// RalvenorLicenseProvider.DateTimeToString and parsed back with StringToDateTime, each
        /// with a one-byte length prefix.
        /// </summary>
        private DateTime startDate = new DateTime(2000, 01, 01);
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }
        private DateTime lastDate = new DateTime(2000, 01, 01);
        public DateTime LastDate
        {
            get { return lastDate; }
            set { lastDate = value; }
        }
        /// <summary>
        /// Not part of the byte layout in any protocol version, so it survives a round trip only
        /// through JSON; byte-layout reads leave it at -1.
        /// </summary>
        private int maxNumberOfRegistrations = -1;
        public int MaxNumberOfRegistrations
        {
            get { return maxNumberOfRegistrations; }
            set { maxNumberOfRegistrations = value; }
        }

        /// <summary>
        /// Decides the wire form ToStream uses; after a byte-layout read it holds the tag found in
        /// the stream, or V000.
        /// </summary>
        private string protocolVersion = RalvenorLicenseValue.CONST_PROTOCOL_VERSION_V002;
        public string ProtocolVersion
        {
            get { return protocolVersion;  }
            set { protocolVersion = value; }
        }


        #region Static methods

        /// <summary>
        /// Same value as the V002 constant, which is also the default for new instances.
        /// </summary>
        public static string GetLatestProtocolVersion()
        {
            return CONST_PROTOCOL_VERSION_V002;
        }

        #endregion

        #region ----- JsonData -----

        /// <summary>
        /// Newtonsoft serializes the public properties, so every property above appears in the
        /// text; formatted chooses indented output over a single line.
        /// </summary>
        public static string GetAsJsonData(RalvenorLicenseValue lic, bool formatted)
        {
            return JsonConvert.SerializeObject(lic, (formatted ? Formatting.Indented : Formatting.None));
        }


        #endregion

        #region ----- MemoryStream Support -----

        public static MemoryStream ToStream(RalvenorLicenseValue lic)
        {
            // V000 and V001 go to the byte layout; every other value, including V002 and any
            // unknown string, goes to JSON.
            if (lic.protocolVersion == RalvenorLicenseValue.CONST_PROTOCOL_VERSION_DEPRECIATED ||
                lic.protocolVersion == RalvenorLicenseValue.CONST_PROTOCOL_VERSION_V001)
            {
                return ToStreamWithBitEncoding(lic);
            }
            else
            {
                return ToStreamWithJsonEncoding(lic);
            }
        }

        /// <returns>RalvenorLicenseValue.protocolVersion fitting to input stream</returns>
        public static RalvenorLicenseValue FromStream(MemoryStream stream)
        {

            // The JSON attempt reads from the stream's current position; any exception it raises,
            // such as byte-layout data failing to parse as JSON, falls through to the byte reader.
            try
            {
                RalvenorLicenseValue result = FromStreamWithJsonEncoding(stream);
                return result; 
            }
            catch (Exception)
            { }

            // The StreamReader has already consumed the stream, so it is rewound to 0 and the byte
            // reader always starts at the first field.
            stream.Position = 0;
            return FromStreamWithBitEncoding(stream); 
        }
        #endregion

        #region ----- Json Support ----

        private static MemoryStream ToStreamWithJsonEncoding(RalvenorLicenseValue lic)
        {
            string data = RalvenorLicenseValue.GetAsJsonData(lic,false);
            MemoryStream result = new MemoryStream();
            // StreamWriter encodes as UTF-8 here; it is flushed so its buffered text reaches the
            // MemoryStream, and left undisposed because disposing it would also close the stream
            // being returned.
            StreamWriter sw= new StreamWriter(result);
            sw.Write(data);
            sw.Flush();
            // Rewound so the caller reads from the first byte.
            result.Position = 0;
            return result;
        }

        private static RalvenorLicenseValue FromStreamWithJsonEncoding(MemoryStream stream)
        {
            // Reads to the end of the stream; the reader is not disposed, so the stream stays open
            // for the fallback in FromStream.
            string data = new StreamReader(stream).ReadToEnd();
            return JsonConvert.DeserializeObject<RalvenorLicenseValue>(data);
        }
        #endregion

        #region ----- BittFormat Support -----

        /// <summary>
        /// Output stream with information for registration format
        /// </summary>
        /// 
        //                                       Bytes   per Index
        ////         Informationblock            1        0  - licType
        ////         Informationblock            4        1  - licVersion
        ////         Product        int(8 Bit)  <=n       5  - product
        ////         guid           int(8 Bit)  <=n       6  - guid
        ////         version        int(8 Bit)  <=n       7  - version  
        ////         company        int(8 Bit)  <=n       8  - company
        ////         Functionality               1        9  - functionality
        ////         InternalFeatures            1        ?  - internalFeatures           
        ////         Licensevalue1               4        ?  - expirationValue
        ////         Licensevalue2               4        ?  - remainingValue
        ////         Licensedate1   int(8 Bit)   8        ?  - startDate
        ////         Licensedate1   int(8 Bit)   8        ?  - lastDate      
        //// 
        private static MemoryStream ToStreamWithBitEncoding(RalvenorLicenseValue lic)
        {
            // Fields are written in exactly the order FromStreamWithBitEncoding reads them: type
            // byte, four-byte version, four length-prefixed ASCII strings, functionality and
            // internal-feature bytes, two four-byte values, two length-prefixed date strings, then
            // the protocol tail. Example: product "AB" adds the bytes 2, 'A', 'B'.
            MemoryStream stream = new MemoryStream();

            byte[] copyarray = new byte[0];
            byte b = 0;
            byte lengthbyte = 0;

            b = ((byte)lic.licType);
            stream.WriteByte(b);

            copyarray = System.BitConverter.GetBytes(lic.licVersion);
            stream.Write(copyarray, 0, copyarray.Length);

            copyarray = System.Text.Encoding.ASCII.GetBytes(lic.product);
            lengthbyte = ((byte)copyarray.Length);
            stream.WriteByte(lengthbyte);
            stream.Write(copyarray, 0, copyarray.Length);

            copyarray = System.Text.Encoding.ASCII.GetBytes(lic.guid);
            lengthbyte = ((byte)copyarray.Length);
            stream.WriteByte(lengthbyte);
            stream.Write(copyarray, 0, copyarray.Length);

            copyarray = System.Text.Encoding.ASCII.GetBytes(lic.version);
            lengthbyte = ((byte)copyarray.Length);
            stream.WriteByte(lengthbyte);
            stream.Write(copyarray, 0, copyarray.Length);

            copyarray = System.Text.Encoding.ASCII.GetBytes(lic.company);
            lengthbyte = ((byte)copyarray.Length);
            stream.WriteByte(lengthbyte);
            stream.Write(copyarray, 0, copyarray.Length);

            b = ((byte)lic.functionality);
            stream.WriteByte(b);

            b = ((byte)lic.internalFeatures);
            stream.WriteByte(b);

            copyarray = System.BitConverter.GetBytes(lic.expirationValue);
            stream.Write(copyarray, 0, copyarray.Length);

            copyarray = System.BitConverter.GetBytes(lic.remainingValue);
            stream.Write(copyarray, 0, copyarray.Length);

            copyarray = System.Text.Encoding.ASCII.GetBytes(RalvenorLicenseProvider.DateTimeToString(lic.startDate));
            lengthbyte = ((byte)copyarray.Length);
            stream.WriteByte(lengthbyte);
            stream.Write(copyarray, 0, copyarray.Length);

            copyarray = System.Text.Encoding.ASCII.GetBytes(RalvenorLicenseProvider.DateTimeToString(lic.lastDate));
            lengthbyte = ((byte)copyarray.Length);
            stream.WriteByte(lengthbyte);
            stream.Write(copyarray, 0, copyarray.Length);

            // Version abhängige Implementationen
            switch (lic.protocolVersion)
            {

                // V000 writes nothing after the dates; the reader recognizes this by finding no
                // 'V' tag.
                case RalvenorLicenseValue.CONST_PROTOCOL_VERSION_DEPRECIATED:
                    break;

                // V001 appends the four-byte tag and its two extra bytes.
                case RalvenorLicenseValue.CONST_PROTOCOL_VERSION_V001:
                    WriteZlicParametersForV001(stream, lic);
                    break;

                // ToStream calls this method only for V000 and V001, so this branch is reached
                // only if that selection changes.
                default:
                    throw new NotImplementedException("ZLIC protocol version '" + lic.protocolVersion + "' not implemented");
            }

            // Returned with Position at its end, unlike the JSON stream; a caller that reads it
            // must rewind first.
            return stream;
        }

        /// <summary>
        /// ** Format for version (length 4): (V easy detectable as first character)
        ///    V000 --> null (depreciated)
        ///    V001 --> initial version
        /// </summary>
        private static void ReadZlicVersion(MemoryStream stream, RalvenorLicenseValue lic)
        {
            // Called after the last date has been read, so the next four bytes are the tag if one
            // was written. A V000 stream has nothing left, so Read fills none of the zeroed array
            // and the string does not start with 'V'. A 'V' tag that is not known, such as V002,
            // is kept and makes the caller's switch throw.
            try
            {
                byte[] copyarray = new byte[RalvenorLicenseValue.CONST_PROTOCOL_VERSION_STRING_LENGTH];

                stream.Read(copyarray, 0, RalvenorLicenseValue.CONST_PROTOCOL_VERSION_STRING_LENGTH);
                string version = System.Text.Encoding.ASCII.GetString(copyarray);
                lic.protocolVersion = version.StartsWith("V") ? version : RalvenorLicenseValue.CONST_PROTOCOL_VERSION_DEPRECIATED;
            }
            catch (Exception)
            {
                // Any read or decode failure is treated as the tagless V000 form.
                lic.protocolVersion = RalvenorLicenseValue.CONST_PROTOCOL_VERSION_DEPRECIATED;
            }
        }

        /// <summary>
        /// Mirror of ToStreamWithBitEncoding, where each length byte read with ReadByte sizes the
        /// next array. If the stream ends early, ReadByte yields -1 and creating the array throws,
        /// so truncated input surfaces as an exception from FromStream.
        /// </summary>
        private static RalvenorLicenseValue FromStreamWithBitEncoding(MemoryStream stream)
        {
            RalvenorLicenseValue lic = new RalvenorLicenseValue();

            byte[] copyarray = new byte[0];
            // Enum fields are restored by casting the byte back, with no check that it names a
            // defined member.
            lic.licType = ((RalvenorLicenseProvider.LicenseTypes)stream.ReadByte());
       
            copyarray = new byte[4];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.licVersion = System.BitConverter.ToInt32(copyarray, 0);

            copyarray = new byte[stream.ReadByte()];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.product = System.Text.Encoding.ASCII.GetString(copyarray);

            copyarray = new byte[stream.ReadByte()];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.guid = System.Text.Encoding.ASCII.GetString(copyarray);

            copyarray = new byte[stream.ReadByte()];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.version = System.Text.Encoding.ASCII.GetString(copyarray);

            copyarray = new byte[stream.ReadByte()];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.company = System.Text.Encoding.ASCII.GetString(copyarray);

            lic.functionality = ((RalvenorLicenseProvider.LicenseFunctionalities)stream.ReadByte());

            lic.internalFeatures = ((RalvenorLicenseProvider.LicenseInternalFeatures)stream.ReadByte());

            copyarray = new byte[4];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.expirationValue = System.BitConverter.ToInt32(copyarray, 0);

            copyarray = new byte[4];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.remainingValue = System.BitConverter.ToInt32(copyarray, 0);

            copyarray = new byte[stream.ReadByte()];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.startDate = RalvenorLicenseProvider.StringToDateTime(System.Text.Encoding.ASCII.GetString(copyarray));

            copyarray = new byte[stream.ReadByte()];
            stream.Read(copyarray, 0, copyarray.Length);
            lic.lastDate = RalvenorLicenseProvider.StringToDateTime(System.Text.Encoding.ASCII.GetString(copyarray));


            // Erst jetzt: Erkennung Version (Rückwärtskompatibel)
            ReadZlicVersion(stream, lic);
            
            // Version abhängige Lese-Implementationen
            switch (lic.protocolVersion)
            {
                // Tagless stream: the V001-only fields keep their defaults.
                case RalvenorLicenseValue.CONST_PROTOCOL_VERSION_DEPRECIATED:
                    break;

                case RalvenorLicenseValue.CONST_PROTOCOL_VERSION_V001:
                    ReadZlicParametersForV001(stream, lic);
                    break;

                // Reached by any 'V' tag other than V000 or V001.
                default:
                    throw new NotImplementedException("ZLIC protocol version '" + lic.protocolVersion + "' not implemented");
            }

            return lic;
        }

        /// <summary>
        /// Reads the two bytes that follow the V001 tag, in the order the writer puts them.
        /// </summary>
        private static void ReadZlicParametersForV001(MemoryStream stream, RalvenorLicenseValue lic)
        {
            // InformationBlock of ZLIC ProtocolVersion V001
            lic.hardwareRestrictions = ((RalvenorLicenseProvider.LicenseHardwareRestrictions)stream.ReadByte());
            lic.registrationRequired = ((RalvenorLicenseProvider.LicenseRegistrationRequired)stream.ReadByte());
        }
        private static void WriteZlicParametersForV001(MemoryStream stream, RalvenorLicenseValue lic)
        {
            byte[] copyarray = new byte[0];
            byte b = 0;

            // Version (rückwärtskompatibel mit nachfolgenden Parametern!)
            copyarray =  System.Text.Encoding.ASCII.GetBytes(lic.protocolVersion);
            // Exactly four bytes of the tag are written, matching the fixed-size read in
            // ReadZlicVersion.
            stream.Write(copyarray, 0, RalvenorLicenseValue.CONST_PROTOCOL_VERSION_STRING_LENGTH);

            // InformationBlock of ZLIC ProtocolVersion V001
            b = (byte)lic.hardwareRestrictions;
            // These two bytes follow the tag and must stay in this order for
            // ReadZlicParametersForV001.
            stream.WriteByte(b);
            b = (byte)lic.registrationRequired;
            stream.WriteByte(b);
        }


        #endregion
    }
}
