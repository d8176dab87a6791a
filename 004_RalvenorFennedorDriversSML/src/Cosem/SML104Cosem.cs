using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Client.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;
using Ralvenor.Fennedor.Drivers.SML.Data;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Properties;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem
{
    /// <summary>
    /// MEF export; the importing constructor receives the tracer, the client service and the
    /// SML-to-XML serializer from the container.
    /// Mapping of a COSEM command to SML: the parameterTreePath is the command's OBIS code; the
    /// attribute descriptor is the class id (2 bytes, big-endian) followed by the attribute or
    /// method id (1 byte). Read sends one SMLGetProcParameterReq per readable attribute; write
    /// and action send one SMLSetProcParameterReq per writable attribute or for the selected
    /// method, whose parameterTree is named by the descriptor and holds one child per field.
    /// </summary>
    [Export(typeof(ISMLCosemService))]
    public class SML104Cosem : ISMLCosemService
    {
        #region Const

        /// <summary>
        /// SML attention number "Ok acknowledge", the answer to a SetProcParameter request.
        /// </summary>
        private static readonly byte[] _AttentionOk = new byte[] { 0x81, 0x81, 0xC7, 0xC7, 0xFD, 0x00 };

        #endregion

        private ISMLClientService _ClientService;
        private IIOTracer _Tracer;
        private ISMLFile2Xml _XmlSerializer;

        #region ctor
        [ImportingConstructor]
        public SML104Cosem(IIOTracer tracer, ISMLClientService clientService, ISMLFile2Xml xmlSerializer)
        {
            _Tracer = tracer;
            _ClientService = clientService;
            _XmlSerializer = xmlSerializer;
        }

        #endregion

        #region ISMLCosemService Members

        /// <summary>
        /// Reads a command list file. The loader returns null for content it cannot read, which
        /// is turned into an exception with a message for the caller.
        /// </summary>
        /// <param name="filePathName">The path of the command list file.</param>
        /// <returns></returns>
        public CosemCommandGroupList GetCosemCmdListFile(string filePathName)
        {
            CosemCommandGroupList list = CosemCmdListLoader.DeserializeObject(filePathName);
            if (list == null)
            {
                throw new ApplicationException(string.Format("The command list '{0}' could not be read.", filePathName));
            }
            return list;
        }

        /// <summary>
        /// Creates the request from the context's commands and transmits it.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public SMLFile ProcessCosemRequest(SMLCosemContext context)
        {
            SMLFile request = CreateClientRequest(context);
            this.TransmitClientRequest(context);
            return request;
        }

        /// <summary>
        /// Creates the request from the context's commands and transmits it async.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public async Task<SMLFile> ProcessCosemRequestAsync(SMLCosemContext context)
        {
            SMLFile request = CreateClientRequest(context);
            await this.TransmitClientRequestAsync(context);
            return request;
        }

        /// <summary>
        /// Creates one SML file: open request, the requests of all commands, close request. Every
        /// command gets a RunId, which is also the CommonId of its messages; open and close get
        /// CommonIds of their own. After encoding, each command holds the transaction id of its
        /// (last) request.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public SMLFile CreateClientRequest(SMLCosemContext context)
        {
            SMLClientContext client = context.ClientContext;
            List<SMLMessage> messages = new List<SMLMessage>();
            List<KeyValuePair<SMLMessage, CosemCommand>> commandMessages = new List<KeyValuePair<SMLMessage, CosemCommand>>();

            SMLPublicOpenReq openReq = new SMLPublicOpenReq();
            openReq.clientId = client.ClientId;
            openReq.serverId = client.ServerId;
            openReq.username = client.Username;
            openReq.password = client.Password;
            openReq.CommonId = SMLDataReqResBase.GetNextCommonId();
            messages.Add(new SMLMessage() { Item = openReq });

            foreach (CosemCommand cmd in context.CosemCommandList)
            {
                cmd.RunId = SMLDataReqResBase.GetNextCommonId();
                foreach (SMLDataRequest req in this.CreateCommandRequests(cmd, context.AccessType, client))
                {
                    req.CommonId = cmd.RunId;
                    SMLMessage message = new SMLMessage() { Item = req };
                    messages.Add(message);
                    commandMessages.Add(new KeyValuePair<SMLMessage, CosemCommand>(message, cmd));
                }
            }

            SMLPublicCloseReq closeReq = new SMLPublicCloseReq();
            closeReq.CommonId = SMLDataReqResBase.GetNextCommonId();
            messages.Add(new SMLMessage() { Item = closeReq });

            SMLFile request = new SMLFile();
            request.SmlMessage = messages.ToArray();
            // EncodeRequest reads the request from the client context and generates the
            // transaction ids.
            client.RequestFile = request;
            _ClientService.EncodeRequest(client);

            foreach (KeyValuePair<SMLMessage, CosemCommand> pair in commandMessages)
            {
                pair.Value.transactionId = pair.Key.transactionId;
            }

            context.RequestFile = request;
            if (context.CreateXML)
            {
                context.XmlFromReqFile = _XmlSerializer.Serialize(request);
            }

            return request;
        }

        /// <summary>
        /// Transmits the client request.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public int TransmitClientRequest(SMLCosemContext context)
        {
            return _ClientService.TransmitRequest(context.ClientContext);
        }

        /// <summary>
        /// Transmits the client request async.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public async Task<int> TransmitClientRequestAsync(SMLCosemContext context)
        {
            return await _ClientService.TransmitRequestAsync(context.ClientContext);
        }

        /// <summary>
        /// Receives the response and gives the commands their values.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public SMLFile ProcessCosemResponse(SMLCosemContext context)
        {
            SMLFile response = this.ReceiveClientResponse(context);
            this.CreateCosemResponse(context);
            return response;
        }

        /// <summary>
        /// Receives the response async and gives the commands their values.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public async Task<SMLFile> ProcessCosemResponseAsync(SMLCosemContext context)
        {
            SMLFile response = await this.ReceiveClientResponseAsync(context);
            this.CreateCosemResponse(context);
            return response;
        }

        /// <summary>
        /// Receives the client response.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public SMLFile ReceiveClientResponse(SMLCosemContext context)
        {
            return _ClientService.ProcessResponse(context.ClientContext);
        }

        /// <summary>
        /// Receives the client response async.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        /// <returns></returns>
        public async Task<SMLFile> ReceiveClientResponseAsync(SMLCosemContext context)
        {
            return await _ClientService.ProcessResponseAsync(context.ClientContext);
        }

        /// <summary>
        /// Links every response message to its request by transaction id (taking over the
        /// request's CommonId) and gives every command its ConsolidatedValues: one per value of a
        /// GetProcParameter response. A write or action answered with the OK attention adds none.
        /// </summary>
        /// <param name="context">The COSEM context.</param>
        public void CreateCosemResponse(SMLCosemContext context)
        {
            CosemCommand[] commands = context.CosemCommandList;
            List<CosemConsolidatedValue>[] values = new List<CosemConsolidatedValue>[commands.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = new List<CosemConsolidatedValue>();
            }

            foreach (SMLMessage message in context.ClientContext.ResponseFile.SmlMessage)
            {
                SMLMessage req = context.RequestFile.SmlMessage.Where(r => SMLUtilities.CompareByteArry(r.transactionId, message.transactionId)).FirstOrDefault();
                if (req == null)
                {
                    throw new ApplicationException(Resources.SML104Cosem_Response_TransactioIdMismatch);
                }

                ulong commonId = ((SMLDataReqResBase)req.Item).CommonId;
                ((SMLDataReqResBase)message.Item).CommonId = commonId;
                int index = Array.FindIndex(commands, c => c.RunId == commonId);

                if ((req.Item is SMLPublicOpenReq && message.Item is SMLPublicOpenRes) ||
                    (req.Item is SMLPublicCloseReq && message.Item is SMLPublicCloseRes))
                {
                    continue;
                }
                else if (req.Item is SMLGetProcParameterReq && message.Item is SMLGetProcParameterRes && index >= 0)
                {
                    byte[] descriptor = ((SMLGetProcParameterReq)req.Item).attribute;
                    CosemAttribute attribute = commands[index].Attributes.First(a => a.Id == descriptor[descriptor.Length - 1] &&
                        (a.Access == AccessTypes.r || a.Access == AccessTypes.rw));
                    this.AddValues(values[index], attribute, ((SMLGetProcParameterRes)message.Item).parameterTree);
                }
                else if (req.Item is SMLSetProcParameterReq && message.Item is SMLAttentionRes &&
                    SMLUtilities.CompareByteArry(((SMLAttentionRes)message.Item).attentionNo, _AttentionOk))
                {
                    continue;
                }
                else
                {
                    throw new ApplicationException(Resources.SML104Cosem_Unexpected_CosemReqResponse);
                }
            }

            for (int i = 0; i < commands.Length; i++)
            {
                commands[i].ConsolidatedValues = values[i].ToArray();
            }

            if (context.CreateXML)
            {
                context.XmlFromResFile = _XmlSerializer.Serialize(context.ClientContext.ResponseFile);
            }
        }

        /// <summary>
        /// Returns "" when the value is valid, else the error text. A numeric type's value must
        /// parse within the type's range; then none is valid, regex needs a matching Pattern,
        /// list needs a validation whose Id equals the value and range needs a Pattern "min..max"
        /// whose bounds include the value.
        /// </summary>
        public string Validate(FieldValidationTypes validationType, SMLTypes smlType, string value, CosemValidation[] validations)
        {
            if (!IsNumberOfType(smlType, value))
            {
                return Resources.SML104Cosem_Validate_NumberError;
            }

            switch (validationType)
            {
                case FieldValidationTypes.regex:
                    return validations.Any(v => Regex.IsMatch(value, v.Pattern)) ? "" : Resources.SML104Cosem_Validate_RegexError;
                case FieldValidationTypes.list:
                    return validations.Any(v => v.Id == value) ? "" : Resources.SML104Cosem_Validate_ListError;
                case FieldValidationTypes.range:
                    return validations.Any(v => IsInRange(value, v.Pattern)) ? "" : Resources.SML104Cosem_Validate_RangeError;
                default:
                    return "";
            }
        }

        #endregion

        #region helper

        /// <summary>
        /// Creates the requests of one command for the access type.
        /// </summary>
        private List<SMLDataRequest> CreateCommandRequests(CosemCommand cmd, CosemAccessTypes accessType, SMLClientContext client)
        {
            List<SMLDataRequest> requests = new List<SMLDataRequest>();

            switch (accessType)
            {
                case CosemAccessTypes.Read:
                    foreach (CosemAttribute attribute in cmd.Attributes.Where(a => a.Access == AccessTypes.r || a.Access == AccessTypes.rw))
                    {
                        SMLGetProcParameterReq req = new SMLGetProcParameterReq();
                        req.serverId = client.ServerId;
                        req.username = client.Username;
                        req.password = client.Password;
                        req.parameterTreePath = new byte[][] { cmd.Obis };
                        req.attribute = GetDescriptor(cmd.ClassId, attribute.Id);
                        requests.Add(req);
                    }
                    break;
                case CosemAccessTypes.Write:
                    foreach (CosemAttribute attribute in cmd.Attributes.Where(a => a.Access == AccessTypes.w || a.Access == AccessTypes.rw))
                    {
                        requests.Add(CreateSetRequest(cmd, GetDescriptor(cmd.ClassId, attribute.Id), attribute, client));
                    }
                    break;
                default:
                    // Action and ActionOldVersion call the selected method; the old version puts
                    // the method id alone in the descriptor.
                    CosemAttribute method = cmd.SelectMethodAttribute;
                    if (method == null)
                    {
                        throw new ApplicationException(Resources.SML104Cosem_NoMethodSelected);
                    }
                    byte[] descriptor = accessType == CosemAccessTypes.ActionOldVersion ? new byte[] { method.Id } : GetDescriptor(cmd.ClassId, method.Id);
                    requests.Add(CreateSetRequest(cmd, descriptor, method, client));
                    break;
            }

            return requests;
        }

        /// <summary>
        /// Creates a SetProcParameter request whose tree is named by the descriptor and holds one
        /// child per field: name = the field name, value = the field value typed from FieldType.
        /// </summary>
        private static SMLSetProcParameterReq CreateSetRequest(CosemCommand cmd, byte[] descriptor, CosemAttribute attribute, SMLClientContext client)
        {
            List<SMLTree> children = new List<SMLTree>();
            foreach (CosemField field in attribute.Fields)
            {
                SMLTree child = new SMLTree();
                child.parameterName = SMLStringEncoding.GetBytes(field.Name);
                child.parameterValue = new SMLProcParValue(ToSmlValue(field));
                children.Add(child);
            }

            SMLSetProcParameterReq req = new SMLSetProcParameterReq();
            req.serverId = client.ServerId;
            req.username = client.Username;
            req.password = client.Password;
            req.parameterTreePath = new byte[][] { cmd.Obis };
            req.parameterTree = new SMLTree() { parameterName = descriptor, child_List = children.ToArray() };
            return req;
        }

        /// <summary>
        /// Class id (2 bytes, big-endian) followed by the attribute or method id.
        /// </summary>
        private static byte[] GetDescriptor(ushort classId, byte id)
        {
            return new byte[] { (byte)(classId >> 8), (byte)classId, id };
        }

        /// <summary>
        /// The field value as a typed SML value. Numbers are decimal text, booleans true/false, a
        /// visible string is sent as its bytes, a scaler/unit as "scaler/unit", and byte lists,
        /// any data type and the octet-string kinds (OBIS, ServerId, ...) as hex text.
        /// </summary>
        private static SMLProcParValueSmlValue ToSmlValue(CosemField field)
        {
            string value = field.Value;
            CultureInfo inv = CultureInfo.InvariantCulture;

            switch (field.FieldType)
            {
                case SMLTypes.valBoolean:
                    return new SMLProcParValueSmlValue(bool.Parse(value));
                case SMLTypes.valUnsigned8:
                    return new SMLProcParValueSmlValue(byte.Parse(value, inv));
                case SMLTypes.valUnsigned16:
                    return new SMLProcParValueSmlValue(ushort.Parse(value, inv));
                case SMLTypes.valUnsigned32:
                    return new SMLProcParValueSmlValue(uint.Parse(value, inv));
                case SMLTypes.valUnsigned64:
                    return new SMLProcParValueSmlValue(ulong.Parse(value, inv));
                case SMLTypes.valInteger8:
                    return new SMLProcParValueSmlValue(sbyte.Parse(value, inv));
                case SMLTypes.valInteger16:
                    return new SMLProcParValueSmlValue(short.Parse(value, inv));
                case SMLTypes.valInteger32:
                    return new SMLProcParValueSmlValue(int.Parse(value, inv));
                case SMLTypes.valInteger64:
                    return new SMLProcParValueSmlValue(long.Parse(value, inv));
                case SMLTypes.SMLTypeUnsigned:
                    ulong number = ulong.Parse(value, inv);
                    if (field.FieldSize == 1)
                        return new SMLProcParValueSmlValue(checked((byte)number));
                    if (field.FieldSize == 2)
                        return new SMLProcParValueSmlValue(checked((ushort)number));
                    if (field.FieldSize == 3 || field.FieldSize == 4)
                        return new SMLProcParValueSmlValue(checked((uint)number));
                    return new SMLProcParValueSmlValue(number);
                case SMLTypes.valVisibleString:
                    return new SMLProcParValueSmlValue(SMLStringEncoding.GetBytes(value));
                case SMLTypes.valScalerUnit:
                    string[] parts = value.Split('/');
                    SMLCosemValueScalerUnit scalerUnit = new SMLCosemValueScalerUnit();
                    scalerUnit.scaler = sbyte.Parse(parts[0], inv);
                    scalerUnit.unit = byte.Parse(parts[1], inv);
                    return new SMLProcParValueSmlValue(new SMLListType() { Item = new SMLCosemValue() { Item = scalerUnit } });
                default:
                    return new SMLProcParValueSmlValue(value.ToByteArray());
            }
        }

        /// <summary>
        /// Adds one value per entry of the response tree: its children, or the tree itself when
        /// it has none. An entry is named by the attribute's field at the same position.
        /// </summary>
        private void AddValues(List<CosemConsolidatedValue> values, CosemAttribute attribute, SMLTree tree)
        {
            SMLTree[] entries = tree.child_List ?? new SMLTree[] { tree };
            for (int i = 0; i < entries.Length; i++)
            {
                CosemConsolidatedValue value = new CosemConsolidatedValue();
                value.Name = i < attribute.Fields.Length ? attribute.Fields[i].Name : SMLStringEncoding.GetString(entries[i].parameterName);
                value.Value = "";
                value.Tag = "";

                object item = entries[i].parameterValue == null ? null : entries[i].parameterValue.Item;
                if (item is SMLProcParValueSmlValue)
                {
                    item = ((SMLProcParValueSmlValue)item).Item;
                }
                if (item is SMLListType)
                {
                    item = ((SMLListType)item).Item;
                }

                if (item is SMLCosemValue)
                {
                    SMLCosemValueScalerUnit scalerUnit = (SMLCosemValueScalerUnit)((SMLCosemValue)item).Item;
                    value.Tag = GetScalerUnitText(scalerUnit.scaler, scalerUnit.unit);
                }
                else if (item is SMLPeriodEntry)
                {
                    SMLPeriodEntry entry = (SMLPeriodEntry)item;
                    value.Value = GetValueText(entry.GetImplValueChoice());
                    value.Tag = GetScalerUnitText(entry.scaler, entry.unit);
                }
                else if (item is SMLListEntry)
                {
                    SMLListEntry entry = (SMLListEntry)item;
                    value.Value = GetValueText(entry.GetImplValueChoice());
                    value.Tag = GetScalerUnitText(entry.scaler, entry.unit);
                }
                else
                {
                    value.Value = GetValueText(item);
                    // A byte string carries no unit; its Tag is the hex text too, which 006
                    // reformats for the server id object (SMLData.FormatServerID).
                    if (item is byte[])
                    {
                        value.Tag = value.Value;
                    }
                }
                values.Add(value);
            }
        }

        /// <summary>
        /// Hex for byte strings, invariant text for anything else, "" for no value.
        /// </summary>
        private static string GetValueText(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is byte[])
            {
                return ((byte[])value).ToHexNibbles();
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "scaler/unit", e.g. "-1/30"; the same form a scaler/unit field's value is written in.
        /// </summary>
        private static string GetScalerUnitText(sbyte? scaler, byte? unit)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", scaler, unit);
        }

        /// <summary>
        /// True when the value parses within the range of a numeric type, or the type is not
        /// numeric.
        /// </summary>
        private static bool IsNumberOfType(SMLTypes smlType, string value)
        {
            NumberStyles style = NumberStyles.Integer;
            CultureInfo inv = CultureInfo.InvariantCulture;

            switch (smlType)
            {
                case SMLTypes.valUnsigned8:
                    return byte.TryParse(value, style, inv, out _);
                case SMLTypes.valUnsigned16:
                    return ushort.TryParse(value, style, inv, out _);
                case SMLTypes.valUnsigned32:
                    return uint.TryParse(value, style, inv, out _);
                case SMLTypes.valUnsigned64:
                case SMLTypes.SMLTypeUnsigned:
                    return ulong.TryParse(value, style, inv, out _);
                case SMLTypes.valInteger8:
                    return sbyte.TryParse(value, style, inv, out _);
                case SMLTypes.valInteger16:
                    return short.TryParse(value, style, inv, out _);
                case SMLTypes.valInteger32:
                    return int.TryParse(value, style, inv, out _);
                case SMLTypes.valInteger64:
                    return long.TryParse(value, style, inv, out _);
                default:
                    return true;
            }
        }

        /// <summary>
        /// True when the value lies within the bounds of a "min..max" pattern, e.g. "0..255".
        /// </summary>
        private static bool IsInRange(string value, string pattern)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            string[] bounds = pattern.Split(new string[] { ".." }, StringSplitOptions.None);
            decimal number, min, max;

            return bounds.Length == 2 &&
                decimal.TryParse(value, NumberStyles.Number, inv, out number) &&
                decimal.TryParse(bounds[0], NumberStyles.Number, inv, out min) &&
                decimal.TryParse(bounds[1], NumberStyles.Number, inv, out max) &&
                number >= min && number <= max;
        }

        #endregion
    }
}
