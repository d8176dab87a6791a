using System;
using System.Collections.Generic;

using Ralvenor.Fennedor.Drivers.SML.Msg.Models;
using Ralvenor.Fennedor.Drivers.SML.Data;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Utilities;

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    /// <summary>
    /// Holds no fields, and every converter except ToData(Bool) is static, so the class is used
    /// without an instance and conversions of different messages share nothing. Paired methods are
    /// named ToMessage (data to wire) and ToData (wire to data). Suffixed names such as
    /// ToMessageSMLUnit or ToChoiceMsgSMLTime appear where plain overloading by parameter type
    /// would clash, or where the input is an untyped choice object.
    /// </summary>
    public class SMLTF
    {
        #region ToSMLMessage / ToDataMessage

        // 1. den generischen Request der Anwendungsschicht in den binären SML-Wire-Format-Container verwandeln
        public static SML_Message ToSMLMessage(SMLMessage data)
        {
            // Header fields are wrapped first. groupNo and abortOnError are cast to byte so that
            // the ToMessage(byte) overload is chosen and both travel as Unsigned8. The body object
            // is created before the choice is set, so when Item is neither a request nor a
            // response the message still carries an empty body rather than a null one.
            var message = new SML_Message();
            message.TransactionId = SMLTF.ToMessage(data.transactionId);
            message.GroupNo = SMLTF.ToMessage((byte)data.groupNo);
            message.AbortOnError = SMLTF.ToMessage((byte)data.abortOnError);
            message.MessageBody = new SML_MessageBody();

            // The request and response tests are separate ifs rather than an if-else chain, and an
            // Item deriving from neither base leaves the body's choice unset. An Item of a request
            // subtype that ToRequestMessage does not list reaches SetChoiceObject as null.
            if (data.Item is SMLDataRequestBase)
            {
                message.MessageBody.SetChoiceObject(SMLTF.ToRequestMessage((SMLDataRequestBase)data.Item));
            }

            if (data.Item is SMLDataResponseBase)
            {
                message.MessageBody.SetChoiceObject(SMLTF.ToResponseMessage((SMLDataResponseBase)data.Item));
            }

            return (message);
        }


        // 2. obiges SML-Wire-Format-Container in einen generischen Resonse der Anwendungsschicht verwandeln
        public static SMLMessage ToDataMessage(SML_Message msg)
        {
            // Reverse of ToSMLMessage. Header values are unwrapped through the ToData overloads
            // that match each wire member's type, and the body's choice object is tested against
            // SML_Request and SML_Response to pick the dispatcher. If the choice is neither, Item
            // keeps whatever the SMLMessage constructor gives it.
            var data = new SMLMessage();
            data.transactionId = SMLTF.ToData(msg.TransactionId);
            data.groupNo = SMLTF.ToData(msg.GroupNo);
            data.abortOnError = SMLTF.ToData(msg.AbortOnError);

            if (msg.MessageBody.ChoiceObject is SML_Request)
            {
                data.Item = SMLTF.ToRequestData((SML_Request)msg.MessageBody.ChoiceObject);
            }

            if (msg.MessageBody.ChoiceObject is SML_Response)
            {
                data.Item = SMLTF.ToResponseData((SML_Response)msg.MessageBody.ChoiceObject);
            }

            return (data);
        }

        #endregion

        #region ToRequest../ToResponse..

        /// <summary>
        /// Dispatches on the runtime type to the matching ToMessage overload. The casts let
        /// overload resolution pick the specific converter, since no overload takes the base type.
        /// Seven request kinds are handled, and any other subtype yields null instead of an
        /// exception, so callers see a missing body rather than a failure.
        /// </summary>
        public static SML_Request ToRequestMessage(SMLDataRequestBase data)
        {
            if (data is SMLPublicOpenReq)
            {
                return (ToMessage((SMLPublicOpenReq)data));
            }
            else if (data is SMLPublicCloseReq)
            {
                return (ToMessage((SMLPublicCloseReq)data));
            }
            else if (data is SMLGetProfilePackReq)
            {
                return (ToMessage((SMLGetProfilePackReq)data));
            }
            else if (data is SMLGetProfileListReq)
            {
                return (ToMessage((SMLGetProfileListReq)data));
            }
            else if (data is SMLGetProcParameterReq)
            {
                return (ToMessage((SMLGetProcParameterReq)data));
            }
            else if (data is SMLSetProcParameterReq)
            {
                return (ToMessage((SMLSetProcParameterReq)data));
            }
            else if (data is SMLGetListReq)
            {
                return (ToMessage((SMLGetListReq)data));
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Mirror of ToRequestMessage for wire requests: each SML_ request type goes to its ToData
        /// overload, and an unlisted type returns null.
        /// </summary>
        public static SMLDataRequestBase ToRequestData(SML_Request msg)
        {
            if (msg is SML_PublicOpenReq)
            {
                return (ToData((SML_PublicOpenReq)msg));
            }
            else if (msg is SML_PublicCloseReq)
            {
                return (ToData((SML_PublicCloseReq)msg));
            }
            else if (msg is SML_GetProfilePackReq)
            {
                return (ToData((SML_GetProfilePackReq)msg));
            }
            else if (msg is SML_GetProfileListReq)
            {
                return (ToData((SML_GetProfileListReq)msg));
            }
            else if (msg is SML_GetProcParameterReq)
            {
                return (ToData((SML_GetProcParameterReq)msg));
            }
            else if (msg is SML_SetProcParameterReq)
            {
                return (ToData((SML_SetProcParameterReq)msg));
            }
            else if (msg is SML_GetListReq)
            {
                return (ToData((SML_GetListReq)msg));
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Seven response kinds are mapped, including the attention response, which has no request
        /// counterpart here. Any subtype not listed gives null.
        /// </summary>
        public static SML_Response ToResponseMessage(SMLDataResponseBase data)
        {
            if (data is SMLPublicOpenRes)
            {
                return (ToMessage((SMLPublicOpenRes)data));
            }
            else if (data is SMLPublicCloseRes)
            {
                return (ToMessage((SMLPublicCloseRes)data));
            }
            else if (data is SMLGetProfilePackRes)
            {
                return (ToMessage((SMLGetProfilePackRes)data));
            }
            else if (data is SMLGetProfileListRes)
            {
                return (ToMessage((SMLGetProfileListRes)data));
            }
            else if (data is SMLGetProcParameterRes)
            {
                return (ToMessage((SMLGetProcParameterRes)data));
            }
            else if (data is SMLGetListRes)
            {
                return (ToMessage((SMLGetListRes)data));
            }
            else if (data is SMLAttentionRes)
            {
                return (ToMessage((SMLAttentionRes)data));
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Wire-side counterpart of ToResponseMessage, with the same seven kinds and the same null
        /// result for any other SML_Response subtype.
        /// </summary>
        public static SMLDataResponseBase ToResponseData(SML_Response msg)
        {
            if (msg is SML_PublicOpenRes)
            {
                return (ToData((SML_PublicOpenRes)msg));
            }
            else if (msg is SML_PublicCloseRes)
            {
                return (ToData((SML_PublicCloseRes)msg));
            }
            else if (msg is SML_GetProfilePackRes)
            {
                return (ToData((SML_GetProfilePackRes)msg));
            }
            else if (msg is SML_GetProfileListRes)
            {
                return (ToData((SML_GetProfileListRes)msg));
            }
            else if (msg is SML_GetProcParameterRes)
            {
                return (ToData((SML_GetProcParameterRes)msg));
            }
            else if (msg is SML_GetListRes)
            {
                return (ToData((SML_GetListRes)msg));
            }
            else if (msg is SML_AttentionRes)
            {
                return (ToData((SML_AttentionRes)msg));
            }
            else
            {
                return (null);
            }
        }

        #endregion

        #region SMLPublicOpenReq

        /// <summary>
        /// Builds the open request. Optional byte fields are converted only when non-null and
        /// non-empty, so an empty array is treated exactly like an absent value and nothing is
        /// written for it.
        /// </summary>
        public static SML_PublicOpenReq ToMessage(SMLPublicOpenReq data)
        {
            var msg = new SML_PublicOpenReq();

            if (!IsNullOrEmpty(data.codepage))
            {
                msg.CodePage = SMLTF.ToMessage(data.codepage);
            }

            // clientId and reqFileId are mandatory: a null or empty array throws
            // SMLClientMemberNullException carrying the member name. The codepage is converted
            // before this check, but the half-built msg is simply discarded when the throw
            // happens.
            ThrowIfNullOrEmpty("clientId", data.clientId);
            msg.ClientId = SMLTF.ToMessage(data.clientId);

            ThrowIfNullOrEmpty("reqFileId", data.reqFileId);
            msg.ReqFileId = SMLTF.ToMessage(data.reqFileId);

            if (!IsNullOrEmpty(data.serverId))
            {
                msg.ServerId = SMLTF.ToMessage(data.serverId);
            }

            if (!IsNullOrEmpty(data.username))
            {
                msg.Username = SMLTF.ToMessage(data.username);
            }

            if (!IsNullOrEmpty(data.password))
            {
                msg.Password = SMLTF.ToMessage(data.password);
            }

            // Version 1 is left off the wire because ToData restores 1 whenever SmlVersion is
            // absent. Trace: smlVersion 1 sends nothing and reads back as 1, and smlVersion 2 is
            // sent and reads back as 2. A null smlVersion also sends nothing and therefore reads
            // back as 1, not null.
            if (data.smlVersion != null)
            {
                if (data.smlVersion.Value != 1) // default
                {
                    msg.SmlVersion = SMLTF.ToMessage(data.smlVersion.Value);
                }
            }

            return (msg);
        }

        /// <summary>
        /// Optional wire members are copied only when IsAnyValueSet reports them present; otherwise
        /// the data fields stay as the constructor set them. ClientId and ReqFileId are read
        /// without that test, matching their mandatory status on the way out.
        /// </summary>
        public static SMLPublicOpenReq ToData(SML_PublicOpenReq msg)
        {
            var data = new SMLPublicOpenReq();

            if (msg.CodePage.IsAnyValueSet)
            {
                data.codepage = SMLTF.ToData(msg.CodePage);
            }

            data.clientId = SMLTF.ToData(msg.ClientId);
            data.reqFileId = SMLTF.ToData(msg.ReqFileId);

            if (msg.ServerId.IsAnyValueSet)
            {
                data.serverId = SMLTF.ToData(msg.ServerId);
            }

            if (msg.Username.IsAnyValueSet)
            {
                data.username = SMLTF.ToData(msg.Username);
            }

            if (msg.Password.IsAnyValueSet)
            {
                data.password = SMLTF.ToData(msg.Password);
            }

            if (msg.SmlVersion.IsAnyValueSet)
            {
                data.smlVersion = SMLTF.ToData(msg.SmlVersion);
            }
            else
            {
                data.smlVersion = 1; // default 
            }

            return (data);
        }

        #endregion

        #region SMLPublicOpenRes

        /// <summary>
        /// Response side of the open handshake. Here reqFileId and serverId are mandatory while
        /// codepage and clientId are optional, the reverse of the clientId rule in the request.
        /// Unlike the request, smlVersion is written whenever it has a value, including 1.
        /// </summary>
        public static SML_PublicOpenRes ToMessage(SMLPublicOpenRes data)
        {
            var msg = new SML_PublicOpenRes();

            if (!IsNullOrEmpty(data.codepage))
            {
                msg.CodePage = SMLTF.ToMessage(data.codepage);
            }

            if (!IsNullOrEmpty(data.clientId))
            {
                msg.ClientId = SMLTF.ToMessage(data.clientId);
            }

            ThrowIfNullOrEmpty("reqFileId", data.reqFileId);
            msg.ReqFileId = SMLTF.ToMessage(data.reqFileId);

            ThrowIfNullOrEmpty("serverId", data.serverId);
            msg.ServerId = SMLTF.ToMessage(data.serverId);

            if (data.refTime != null)
            {
                // RefTime is not assigned here: the choice is written into the RefTime object the
                // message already holds. ToChoiceMsgSMLTime chooses between Unsigned32,
                // SML_Timestamp and SML_TimestampLocal from the runtime type of refTime.Item.
                msg.RefTime.SetChoiceObject(ToChoiceMsgSMLTime(data.refTime.Item));
            }

            if (data.smlVersion != null)
            {
                msg.SmlVersion = SMLTF.ToMessage(data.smlVersion.Value);
            }

            return (msg);
        }

        /// <summary>
        /// ReqFileId and ServerId are read unconditionally. An absent SmlVersion leaves smlVersion
        /// unset here, with no default substituted as in the request conversion.
        /// </summary>
        public static SMLPublicOpenRes ToData(SML_PublicOpenRes msg)
        {
            var data = new SMLPublicOpenRes();

            if (msg.CodePage.IsAnyValueSet)
            {
                data.codepage = SMLTF.ToData(msg.CodePage);
            }

            if (msg.ClientId.IsAnyValueSet)
            {
                data.clientId = SMLTF.ToData(msg.ClientId);
            }

            data.reqFileId = SMLTF.ToData(msg.ReqFileId);
            data.serverId = SMLTF.ToData(msg.ServerId);

            if (msg.RefTime.IsAnyValueSet)
            {
                // The wire time choice is converted back to a uint, a DateTime or an
                // SMLTimestampLocal and wrapped in a fresh SMLTime, so whenever RefTime is present
                // the data side receives a wrapper object around the choice.
                data.refTime = new SMLTime(){ Item = ToChoiceDataSMLTime(msg.RefTime.ChoiceObject) };
            }

            if (msg.SmlVersion.IsAnyValueSet)
            {
                data.smlVersion = SMLTF.ToData(msg.SmlVersion);
            }

            return (data);
        }

        #endregion

        #region SMLPublicCloseReq

        /// <summary>
        /// Close request with a single optional member; ToSMLSignature copies the bytes into a new
        /// array so the message does not share the caller's array.
        /// </summary>
        public static SML_PublicCloseReq ToMessage(SMLPublicCloseReq data)
        {
            var msg = new SML_PublicCloseReq();

            if (!IsNullOrEmpty(data.globalSignature))
            {
                msg.GlobalSignature = SMLTF.ToSMLSignature(data.globalSignature);
            }

            return (msg);
        }

        /// <summary>
        /// A GlobalSignature absent on the wire leaves globalSignature as constructed, and
        /// ToMessage skips a null or empty signature, so an absent signature stays absent in both
        /// directions.
        /// </summary>
        public static SMLPublicCloseReq ToData(SML_PublicCloseReq msg)
        {
            var data = new SMLPublicCloseReq();

            if (msg.GlobalSignature.IsAnyValueSet)
            {
                data.globalSignature = SMLTF.ToData(msg.GlobalSignature);
            }

            return (data);
        }

        #endregion

        #region SMLPublicCloseRes

        public static SML_PublicCloseRes ToMessage(SMLPublicCloseRes data)
        {
            var msg = new SML_PublicCloseRes();

            if (!IsNullOrEmpty(data.globalSignature))
            {
                msg.GlobalSignature = SMLTF.ToSMLSignature(data.globalSignature);
            }

            return (msg);
        }

        public static SMLPublicCloseRes ToData(SML_PublicCloseRes msg)
        {
            var data = new SMLPublicCloseRes();

            if (msg.GlobalSignature.IsAnyValueSet)
            {
                data.globalSignature = SMLTF.ToData(msg.GlobalSignature);
            }

            return (data);
        }

        #endregion

        #region SMLGetProfilePackReq

        /// <summary>
        /// Every member except parameterTreePath is optional. parameterTreePath is converted
        /// without a null test, and the foreach inside ToMessageSMLTreePath throws
        /// NullReferenceException on a null array, so callers must supply at least an empty path.
        /// </summary>
        public static SML_GetProfilePackReq ToMessage(SMLGetProfilePackReq data)
        {
            var msg = new SML_GetProfilePackReq();

            if (!IsNullOrEmpty(data.serverId))
            {
                msg.ServerId = SMLTF.ToMessage(data.serverId);
            }

            if (!IsNullOrEmpty(data.username))
            {
                msg.Username = SMLTF.ToMessage(data.username);
            }

            if (!IsNullOrEmpty(data.password))
            {
                msg.Password = SMLTF.ToMessage(data.password);
            }

            // withRawdata is a nullable flag: null omits the field, while both true and false are
            // sent, so false stays distinguishable from absent.
            if (data.withRawdata != null)
            {
                msg.WithRawdata = SMLTF.ToMessage((bool)data.withRawdata);
            }

            if (data.beginTime != null)
            {
                msg.BeginTime.SetChoiceObject(ToChoiceMsgSMLTime(data.beginTime.Item));
            }

            if (data.endTime != null)
            {
                msg.EndTime.SetChoiceObject(ToChoiceMsgSMLTime(data.endTime.Item)); ;
            }

            msg.ParameterTreePath = ToMessageSMLTreePath(data.parameterTreePath);

            // object_List is tested only for null, so an empty array still produces an empty
            // List_of_SML_ObjReqEntry on the wire, unlike the byte fields above where empty means
            // absent.
            if (data.object_List != null)
            {
                msg.Object_List = SMLTF.ToMessageListofSMLObjReqEntry(data.object_List);
            }

            if (data.dasDetails != null) 
            {
                msg.DasDetails = SMLTF.ToMessage(data.dasDetails);
            }

            return (msg);
        }

        /// <summary>
        /// Reverse conversion. Absent wire members leave the matching data members as the
        /// constructor set them, and parameterTreePath is read without a presence test.
        /// </summary>
        public static SMLGetProfilePackReq ToData(SML_GetProfilePackReq msg)
        {
            var data = new SMLGetProfilePackReq();

            if (msg.ServerId.IsAnyValueSet)
            {
                data.serverId = SMLTF.ToData(msg.ServerId);
            }

            if (msg.Username.IsAnyValueSet)
            {
                data.username = SMLTF.ToData(msg.Username);
            }

            if (msg.Password.IsAnyValueSet)
            {
                data.password = SMLTF.ToData(msg.Password);
            }

            if (msg.WithRawdata.IsAnyValueSet)
            {
                // Reads the Bool's Value directly instead of calling ToData(Bool), which is an
                // instance method and cannot be called from this static context without an object.
                data.withRawdata= msg.WithRawdata.Value;
            }

            if (msg.BeginTime.IsAnyValueSet)
            {
                data.beginTime = new SMLTime { Item= ToChoiceDataSMLTime(msg.BeginTime.ChoiceObject) };
            }

            if (msg.EndTime.IsAnyValueSet)
            {
                data.endTime = new SMLTime { Item = ToChoiceDataSMLTime(msg.EndTime.ChoiceObject) };
            }

            data.parameterTreePath = ToDataSMLTreePath(msg.ParameterTreePath);

            if (msg.Object_List.IsAnyValueSet)
            {
                data.object_List = SMLTF.ToDataListofSMLObjReqEntry(msg.Object_List);
            }

            if (msg.DasDetails.IsAnyValueSet)
            {
                data.dasDetails = SMLTF.ToData(msg.DasDetails);
            }

            return (data);
        }

        #endregion

        #region SMLGetProfilePackRes

        /// <summary>
        /// Every member is converted without a presence test, so a null actTime, header_List,
        /// period_List or profileSignature ends in a NullReferenceException in the converter it
        /// reaches. regPeriod is cast to uint so that ToMessage(uint) produces an Unsigned32.
        /// </summary>
        public static SML_GetProfilePackRes ToMessage(SMLGetProfilePackRes data)
        {
            var msg = new SML_GetProfilePackRes();
            msg.ServerId = SMLTF.ToMessage(data.serverId);

            msg.ActTime.SetChoiceObject(ToChoiceMsgSMLTime(data.actTime.Item));
            msg.RegPeriod= SMLTF.ToMessage((uint)data.regPeriod);
            msg.ParameterTreePath = ToMessageSMLTreePath(data.parameterTreePath);
            msg.Header_List = SMLTF.ToMessage(data.header_List);
            msg.Period_List = SMLTF.ToMessage(data.period_List);
            msg.Rawdata = SMLTF.ToMessage(data.rawdata);
            msg.ProfileSignature = SMLTF.ToSMLSignature(data.profileSignature);

            return (msg);
        }

        /// <summary>
        /// On the way back, Rawdata and ProfileSignature are optional and read only when present,
        /// though ToMessage above writes both without a test.
        /// </summary>
        public static SMLGetProfilePackRes ToData(SML_GetProfilePackRes msg)
        {
            var data = new SMLGetProfilePackRes();
            data.serverId = SMLTF.ToData(msg.ServerId);

            data.actTime = new SMLTime(){ Item = ToChoiceDataSMLTime(msg.ActTime.ChoiceObject) };
            data.regPeriod = SMLTF.ToData(msg.RegPeriod);
            data.parameterTreePath = ToDataSMLTreePath(msg.ParameterTreePath);
            data.header_List = SMLTF.ToData(msg.Header_List);
            data.period_List = SMLTF.ToData(msg.Period_List);

            if (msg.Rawdata.IsAnyValueSet)
            {
                data.rawdata = SMLTF.ToData(msg.Rawdata);
            }

            if (msg.ProfileSignature.IsAnyValueSet)
            {
                data.profileSignature = SMLTF.ToData(msg.ProfileSignature);
            }

            return (data);
        }

        #endregion

        #region SMLGetProfileListReq

        public static SML_GetProfileListReq ToMessage(SMLGetProfileListReq data)
        {
            var msg = new SML_GetProfileListReq();

            if (!IsNullOrEmpty(data.serverId))
            {
                msg.ServerId = SMLTF.ToMessage(data.serverId);
            }

            if (!IsNullOrEmpty(data.username))
            {
                msg.Username = SMLTF.ToMessage(data.username);
            }

            if (!IsNullOrEmpty(data.password))
            {
                msg.Password = SMLTF.ToMessage(data.password);
            }

            if (data.withRawdata != null)
            {
                msg.WithRawdata = SMLTF.ToMessage((bool)data.withRawdata);
            }

            if (data.beginTime != null)
            {
                msg.BeginTime.SetChoiceObject(ToChoiceMsgSMLTime(data.beginTime.Item));
            }

            if (data.endTime != null)
            {
                msg.EndTime.SetChoiceObject(ToChoiceMsgSMLTime(data.endTime.Item)); ;
            }

            msg.ParameterTreePath = ToMessageSMLTreePath(data.parameterTreePath);

            if (data.object_List != null)
            {
                msg.Object_List = SMLTF.ToMessageListofSMLObjReqEntry(data.object_List);
            }

            if (data.dasDetails != null) 
            {
                msg.DasDetails = SMLTF.ToMessage(data.dasDetails);
            }

            return (msg);
        }

        public static SMLGetProfileListReq ToData(SML_GetProfileListReq msg)
        {
            var data = new SMLGetProfileListReq();

            if (msg.ServerId.IsAnyValueSet)
            {
                data.serverId = SMLTF.ToData(msg.ServerId);
            }

            if (msg.Username.IsAnyValueSet)
            {
                data.username = SMLTF.ToData(msg.Username);
            }

            if (msg.Password.IsAnyValueSet)
            {
                data.password = SMLTF.ToData(msg.Password);
            }

            if (msg.WithRawdata.IsAnyValueSet)
            {
                data.withRawdata= msg.WithRawdata.Value;
            }

            if (msg.BeginTime.IsAnyValueSet)
            {
                data.beginTime = new SMLTime { Item= ToChoiceDataSMLTime(msg.BeginTime.ChoiceObject) };
            }

            if (msg.EndTime.IsAnyValueSet)
            {
                data.endTime = new SMLTime { Item = ToChoiceDataSMLTime(msg.EndTime.ChoiceObject) };
            }

            data.parameterTreePath = ToDataSMLTreePath(msg.ParameterTreePath);

            if (msg.Object_List.IsAnyValueSet)
            {
                data.object_List = SMLTF.ToDataListofSMLObjReqEntry(msg.Object_List);
            }

            if (msg.DasDetails.IsAnyValueSet)
            {
                data.dasDetails = SMLTF.ToData(msg.DasDetails);
            }

            return (data);
        }

        #endregion

        #region SMLGetProfileListRes

        /// <summary>
        /// Like the profile pack response, all members are written unconditionally. status is a
        /// nullable whose Value is read, so a null status throws InvalidOperationException. valTime
        /// is a second time choice, converted the same way as actTime.
        /// </summary>
        public static SML_GetProfileListRes ToMessage(SMLGetProfileListRes data)
        {
            var msg = new SML_GetProfileListRes();
            msg.ServerId = SMLTF.ToMessage(data.serverId);

            msg.ActTime.SetChoiceObject(ToChoiceMsgSMLTime(data.actTime.Item));
            msg.RegPeriod= SMLTF.ToMessage((uint)data.regPeriod);
            msg.ParameterTreePath = ToMessageSMLTreePath(data.parameterTreePath);
            msg.ValTime.SetChoiceObject(ToChoiceMsgSMLTime(data.valTime.Item));
            msg.Status = SMLTF.ToMessage(data.status.Value);
            msg.PeriodList = SMLTF.ToMessage(data.period_List);
            msg.Rawdata = SMLTF.ToMessage(data.rawdata);
            msg.PeriodSignature = SMLTF.ToSMLSignature(data.periodSignature);

            return (msg);
        }

        /// <summary>
        /// Rawdata and PeriodSignature are the only members tested for presence, and each of the
        /// two time choices is wrapped in a new SMLTime.
        /// </summary>
        public static SMLGetProfileListRes ToData(SML_GetProfileListRes msg)
        {
            var data = new SMLGetProfileListRes();
            data.serverId = SMLTF.ToData(msg.ServerId);

            data.actTime = new SMLTime(){ Item = ToChoiceDataSMLTime(msg.ActTime.ChoiceObject) };
            data.regPeriod = SMLTF.ToData(msg.RegPeriod);
            data.parameterTreePath = ToDataSMLTreePath(msg.ParameterTreePath);
            data.valTime = new SMLTime(){ Item = ToChoiceDataSMLTime(msg.ValTime.ChoiceObject) };
            data.status = SMLTF.ToData(msg.Status);
            data.period_List = SMLTF.ToData(msg.PeriodList);

            if (msg.Rawdata.IsAnyValueSet)
            {
                data.rawdata = SMLTF.ToData(msg.Rawdata);
            }

            if (msg.PeriodSignature.IsAnyValueSet)
            {
                data.periodSignature = SMLTF.ToData(msg.PeriodSignature);
            }

            return (data);
        }

        #endregion

        #region SMLGetProcParameterReq

        /// <summary>
        /// Read request for a parameter subtree: the identity fields and attribute are optional,
        /// while parameterTreePath is required and, like the other tree paths, must not be null.
        /// </summary>
        public static SML_GetProcParameterReq ToMessage(SMLGetProcParameterReq data)
        {
            var msg = new SML_GetProcParameterReq();

            if (!IsNullOrEmpty(data.serverId))
            {
                msg.ServerId = SMLTF.ToMessage(data.serverId);
            }

            if (!IsNullOrEmpty(data.username))
            {
                msg.Username = SMLTF.ToMessage(data.username);
            }

            if (!IsNullOrEmpty(data.password))
            {
                msg.Password = SMLTF.ToMessage(data.password);
            }


            msg.ParameterTreePath = ToMessageSMLTreePath(data.parameterTreePath);


            if (!IsNullOrEmpty(data.attribute))
            {
                msg.Attribute = SMLTF.ToMessage(data.attribute);
            }

            return (msg);
        }

        public static SMLGetProcParameterReq ToData(SML_GetProcParameterReq msg)
        {
            var data = new SMLGetProcParameterReq();

            if (msg.ServerId.IsAnyValueSet)
            {
                data.serverId = SMLTF.ToData(msg.ServerId);
            }

            if (msg.Username.IsAnyValueSet)
            {
                data.username = SMLTF.ToData(msg.Username);
            }

            if (msg.Password.IsAnyValueSet)
            {
                data.password = SMLTF.ToData(msg.Password);
            }

            data.parameterTreePath = ToDataSMLTreePath(msg.ParameterTreePath);

            if (msg.Attribute.IsAnyValueSet)
            {
                data.attribute = SMLTF.ToData(msg.Attribute);
            }

            return (data);
        }

        #endregion

        #region SMLSetProcParameterReq

        /// <summary>
        /// Write request: besides the path, the whole parameterTree is converted recursively
        /// through ToMessage(SMLTree), which dereferences it, so the root must be non-null.
        /// </summary>
        public static SML_SetProcParameterReq ToMessage(SMLSetProcParameterReq data)
        {
            var msg = new SML_SetProcParameterReq();

            if (!IsNullOrEmpty(data.serverId))
            {
                msg.ServerId = SMLTF.ToMessage(data.serverId);
            }

            if (!IsNullOrEmpty(data.username))
            {
                msg.Username = SMLTF.ToMessage(data.username);
            }

            if (!IsNullOrEmpty(data.password))
            {
                msg.Password = SMLTF.ToMessage(data.password);
            }

            msg.ParameterTreePath = ToMessageSMLTreePath(data.parameterTreePath);

            msg.ParameterTree = ToMessage(data.parameterTree);

            return (msg);
        }

        public static SMLSetProcParameterReq ToData(SML_SetProcParameterReq msg)
        {
            var data = new SMLSetProcParameterReq();

            if (msg.ServerId.IsAnyValueSet)
            {
                data.serverId = SMLTF.ToData(msg.ServerId);
            }

            if (msg.Username.IsAnyValueSet)
            {
                data.username = SMLTF.ToData(msg.Username);
            }

            if (msg.Password.IsAnyValueSet)
            {
                data.password = SMLTF.ToData(msg.Password);
            }

            data.parameterTreePath = ToDataSMLTreePath(msg.ParameterTreePath);


            // ToData(SML_Tree) rebuilds the subtree depth-first, and the wire ParameterTree is
            // read without a presence test.
            data.parameterTree = ToData(msg.ParameterTree);


            return (data);
        }


        #endregion

        #region SMLGetProcParameterRes

        /// <summary>
        /// Built with an object initializer and no presence tests: serverId, parameterTreePath and
        /// parameterTree are each passed straight to their converters.
        /// </summary>
        public static SML_GetProcParameterRes ToMessage(SMLGetProcParameterRes data)
        {
            return new SML_GetProcParameterRes
            {
                ServerId = SMLTF.ToMessage(data.serverId),
                ParameterTreePath = ToMessageSMLTreePath(data.parameterTreePath),
                ParameterTree = ToMessage(data.parameterTree),
            };
        }

        /// <summary>
        /// Reverse of the above; all three members are read without IsAnyValueSet checks.
        /// </summary>
        public static SMLGetProcParameterRes ToData(SML_GetProcParameterRes msg)
        {
            return new SMLGetProcParameterRes
            {
                serverId = SMLTF.ToData(msg.ServerId),
                parameterTreePath = ToDataSMLTreePath(msg.ParameterTreePath),
                parameterTree = ToData(msg.ParameterTree),
            };
        }

        #endregion

        #region SMLGetListReq

        /// <summary>
        /// clientId is the only mandatory member of the list request and is checked before anything
        /// else is set. serverId, the credentials and listName are sent only when non-empty.
        /// </summary>
        public static SML_GetListReq ToMessage(SMLGetListReq data)
        {
            var msg = new SML_GetListReq();

            ThrowIfNullOrEmpty("clientId", data.clientId);
            msg.ClientId = SMLTF.ToMessage(data.clientId);

            if (!IsNullOrEmpty(data.serverId))
            {
                msg.ServerId = SMLTF.ToMessage(data.serverId);
            }

            if (!IsNullOrEmpty(data.username))
            {
                msg.Username = SMLTF.ToMessage(data.username);
            }

            if (!IsNullOrEmpty(data.password))
            {
                msg.Password = SMLTF.ToMessage(data.password);
            }

            if (!IsNullOrEmpty(data.listName))
            {
                msg.ListName = SMLTF.ToMessage(data.listName);
            }


            return (msg);
        }

        public static SMLGetListReq ToData(SML_GetListReq msg)
        {
            var data = new SMLGetListReq();

            data.clientId = SMLTF.ToData(msg.ClientId);

            if (msg.ServerId.IsAnyValueSet)
            {
                data.serverId = SMLTF.ToData(msg.ServerId);
            }

            if (msg.Username.IsAnyValueSet)
            {
                data.username = SMLTF.ToData(msg.Username);
            }

            if (msg.Password.IsAnyValueSet)
            {
                data.password = SMLTF.ToData(msg.Password);
            }

            if (msg.ListName.IsAnyValueSet)
            {
                data.listName = SMLTF.ToData(msg.ListName);
            }

            return (data);
        }

        #endregion

        #region SMLGetListRes

        /// <summary>
        /// serverId and valList are written unconditionally, everything else only when present.
        /// listSignature follows the null-or-empty rule, while the two time members follow a plain
        /// null test.
        /// </summary>
        public static SML_GetListRes ToMessage(SMLGetListRes data)
        {
            var msg = new SML_GetListRes();

            if (!IsNullOrEmpty(data.clientId))
            {
                msg.ClientId = SMLTF.ToMessage(data.clientId);
            }

            msg.ServerId = SMLTF.ToMessage(data.serverId);

            if (!IsNullOrEmpty(data.listName))
            {
                msg.ListName = SMLTF.ToMessage(data.listName);
            }

            if (data.actSensorTime != null)
            {
                msg.ActSensorTime.SetChoiceObject(ToChoiceMsgSMLTime(data.actSensorTime.Item));
            }

            msg.ValList = SMLTF.ToMessage(data.valList);

            if (!IsNullOrEmpty(data.listSignature))
            {
                msg.ListSignature = SMLTF.ToSMLSignature(data.listSignature);
            }

            if (data.actGatewayTime != null)
            {
                msg.ActGatewayTime.SetChoiceObject(ToChoiceMsgSMLTime(data.actGatewayTime.Item));
            }

            return (msg);
        }

        /// <summary>
        /// ServerId and ValList are read without presence tests, and each of the two time members
        /// becomes a new SMLTime wrapper only when present.
        /// </summary>
        public static SMLGetListRes ToData(SML_GetListRes msg)
        {
            var data = new SMLGetListRes();

            if (msg.ClientId.IsAnyValueSet)
            {
                data.clientId = SMLTF.ToData(msg.ClientId);
            }

            data.serverId = SMLTF.ToData(msg.ServerId);

            if (msg.ListName.IsAnyValueSet)
            {
                data.listName = SMLTF.ToData(msg.ListName);
            }

            if (msg.ActSensorTime.IsAnyValueSet)
            {
                data.actSensorTime = new SMLTime { Item = ToChoiceDataSMLTime(msg.ActSensorTime.ChoiceObject) };
            }

            data.valList = SMLTF.ToData(msg.ValList);

            if (msg.ListSignature.IsAnyValueSet)
            {
                data.listSignature = SMLTF.ToData(msg.ListSignature);
            }

            if (msg.ActGatewayTime.IsAnyValueSet)
            {
                data.actGatewayTime = new SMLTime { Item = ToChoiceDataSMLTime(msg.ActGatewayTime.ChoiceObject) };
            }

            return (data);
        }

        #endregion

        #region SML_AttentionRes

        /// <summary>
        /// attentionMsg is a string, so it uses string.IsNullOrEmpty and the ToMessage(string)
        /// overload. That overload treats a leading 0x or 0X as hex: "0x1F" is sent as the bytes
        /// SMLUtilities.ToByteArray makes from "1F", while "Error" is sent as its SMLStringEncoding
        /// bytes.
        /// </summary>
        public static SML_AttentionRes ToMessage(SMLAttentionRes data)
        {
            var msg = new SML_AttentionRes ();

            msg.ServerId = SMLTF.ToMessage(data.serverId);
            msg.AttentionNo = SMLTF.ToMessage(data.attentionNo);

            if (!string.IsNullOrEmpty(data.attentionMsg))
            {
                msg.AttentionMsg = SMLTF.ToMessage(data.attentionMsg);
            }

            if (data.attentionDetails != null)
            {
                msg.AttentionDetails = SMLTF.ToMessage(data.attentionDetails);
            }

            return (msg);
        }

        public static SMLAttentionRes ToData(SML_AttentionRes msg)
        {
            var data = new SMLAttentionRes();

            data.serverId = SMLTF.ToData(msg.ServerId);
            data.attentionNo = SMLTF.ToData(msg.AttentionNo);

            if (msg.AttentionMsg.IsAnyValueSet)
            {
                // The message is decoded with SMLStringEncoding only, so text sent as hex with a
                // 0x prefix comes back as the decoded bytes rather than as the original "0x..."
                // string.
                data.attentionMsg = SMLTF.ToDataString(msg.AttentionMsg);
            }

            if (msg.AttentionDetails.IsAnyValueSet)
            {
                data.attentionDetails = SMLTF.ToData(msg.AttentionDetails);
            }

            return(data);
        }

        #endregion

        #region (basic) Responses

        // Primitive type Bool
        public static Bool ToMessage(bool data)
        {
            return (new Bool(data));
        }

        /// <summary>
        /// Unlike its neighbours, this converter is an instance method, so it can be reached only
        /// through an SMLTF object; the static methods above read Bool.Value themselves.
        /// </summary>
        public bool ToData(Bool msg)
        {
            return (msg.Value);
        }

        // Primitive type OctetString
        public static OctetString ToMessage(byte[] data) // OctetString
        {
            // The bytes are copied into a new array before wrapping, so later changes to the
            // caller's array do not alter the message. A null array throws NullReferenceException
            // at data.Length.
            byte[] copy = new byte[data.Length];
            Array.Copy(data, copy, data.Length);

            return (new OctetString(copy));
        }

        public static OctetString ToMessage(string data)
        {
            // A 0x or 0X prefix switches to hex: "0xA1B2" drops its first two characters and
            // passes "A1B2" to SMLUtilities.ToByteArray. Any other text, including "x12" or "0",
            // is encoded with SMLStringEncoding. Both paths end in ToMessage(byte[]), and a null
            // string throws at StartsWith.
            if (data.StartsWith("0x") || data.StartsWith("0X"))
                return SMLTF.ToMessage(SMLUtilities.ToByteArray(data.Substring(2)));
            else
                return SMLTF.ToMessage(SMLStringEncoding.GetBytes(data));
        }

        public static byte[] ToData(OctetString msg) // OctetString
        {
            // Returns a copy so that callers editing the result cannot change the OctetString held
            // by the message.
            byte[] copy = new byte[msg.Value.Length];
            Array.Copy(msg.Value, copy, msg.Value.Length);

            return (copy);
        }

        public static string ToDataString(OctetString msg) // OctetString
        {
            // Decodes a copy of the bytes with SMLStringEncoding. No hex handling happens on this
            // side, so this is not the exact inverse of ToMessage(string).
            return (SMLStringEncoding.GetString(ToData(msg)));
        }

        // SML_Signature ::= OCTET_STRING
        public static SML_Signature ToSMLSignature(byte[] data) // OctetString
        {
            // Same copy-then-wrap pattern as ToMessage(byte[]), but it produces the signature type
            // instead of a plain OctetString; the close, profile, period and value-entry
            // converters use it.
            byte[] signature = new byte[data.Length];
            Array.Copy(data, signature, data.Length);

            return (new SML_Signature(signature));
        }

        public static byte[] ToData(SML_Signature msg) // OctetString
        {
            byte[] signature = new byte[msg.Value.Length];
            Array.Copy(msg.Value, signature, msg.Value.Length);

            return (signature);
        }

        // SML_ObjReqEntry ::= OCTET_STRING
        public static SML_ObjReqEntry ToSMLObjReqEntry(byte[] data) // OctetString
        {
            // Wraps one object-list entry around a private copy of its bytes.
            byte[] copy = new byte[data.Length];
            Array.Copy(data, copy, data.Length);

            return (new SML_ObjReqEntry(copy));
        }

        public static byte[] ToData(SML_ObjReqEntry msg) // OctetString
        {
            byte[] copy = new byte[msg.Value.Length];
            Array.Copy(msg.Value, copy, msg.Value.Length);

            return (copy);
        }

        // Primitive type Integer8
        public static Integer8 ToMessage(sbyte data)
        {
            // The fixed-width wrappers below map each C# integral type to the SML type of the same
            // width and signedness, so no range check or conversion is needed: sbyte to Integer8,
            // short to Integer16, and so on up to ulong to Unsigned64. Overload resolution on the
            // argument's static type picks the wrapper, so a caller passing 5 gets Integer32 and
            // one passing 5L gets Integer64.
            return (new Integer8(data));
        }

        public static sbyte ToData(Integer8 msg)
        {
            return (msg.Value);
        }

        // Primitive type Integer16
        public static Integer16 ToMessage(short data)
        {
            return (new Integer16(data));
        }

        public static short ToData(Integer16 msg)
        {
            return (msg.Value);
        }

        // Primitive type Integer32
        public static Integer32 ToMessage(int data)
        {
            return (new Integer32(data));
        }

        public static int ToData(Integer32 msg)
        {
            return (msg.Value);
        }

        // Primitive type Integer64
        public static Integer64 ToMessage(long data)
        {
            return (new Integer64(data));
        }

        public static long ToData(Integer64 msg)
        {
            return (msg.Value);
        }

        //byte
        public static Unsigned8 ToMessage(byte data)
        {
            // ToMessage(byte) yields Unsigned8; ToSMLMessage reaches this overload for groupNo and
            // abortOnError through its byte casts.
            return (new Unsigned8(data));
        }

        public static byte ToData(Unsigned8 msg)
        {
            return (msg.Value);
        }

        // Primitive type Unsigned16
        public static Unsigned16 ToMessage(ushort data)
        {
            return (new Unsigned16(data));
        }

        public static ushort ToData(Unsigned16 msg)
        {
            return (msg.Value);
        }

        // Primitive type Unsigned32
        public static Unsigned32 ToMessage(uint data)
        {
            return (new Unsigned32(data));
        }

        public static uint ToData(Unsigned32 msg)
        {
            return (msg.Value);
        }

        // Primitive type Unsigned64
        public static Unsigned64 ToMessage(ulong data)
        {
            return (new Unsigned64(data));
        }

        public static ulong ToData(Unsigned64 msg)
        {
            return (msg.Value);
        }

        // SML_Unit ::= Unsigned8
        public static SML_Unit ToMessageSMLUnit(byte data)
        {
            // Named ToMessageSMLUnit rather than ToMessage because ToMessage(byte) already exists,
            // and C# cannot overload on return type alone.
            return (new SML_Unit(data));
        }

        public static byte ToData(SML_Unit msg)
        {
            // The unit's Value is narrowed to byte explicitly so that the data side stays typed as
            // byte.
            return ((byte)msg.Value);
        }

        // ObjectListEntries :
        public static List_of_SML_ObjReqEntry ToMessageListofSMLObjReqEntry(byte[][] data)
        {
            // Wraps each inner array as one SML_ObjReqEntry in input order, passing the array
            // itself to the constructor. An empty outer array yields an empty list, and a null one
            // throws in the foreach.
            var list = new System.Collections.Generic.List<SML_ObjReqEntry>();

            foreach (byte[] objreqentry in data)
            {
                list.Add(new SML_ObjReqEntry(objreqentry));
            }

            return (new List_of_SML_ObjReqEntry(list));
        }

        public static byte[][] ToDataListofSMLObjReqEntry(List_of_SML_ObjReqEntry msg)
        {
            // Returns the entries' Value arrays in wire order, packed into a new outer array.
            var list = new System.Collections.Generic.List<byte[]>();

            foreach (SML_ObjReqEntry objreqentry in msg.ObjectListEntries)
            {
                list.Add(objreqentry.Value);
            }

            return (list.ToArray());
        }

        // SML_TreePath ::= List_of_OctetString
        public static SML_TreePath ToMessageSMLTreePath(byte[][] data)
        {
            // A tree path is an ordered list of OctetStrings, one per level: the byte arrays for
            // "A" and "B" become a two-element SML_TreePath with A first. Order is preserved,
            // since both directions walk the list front to back.
            var list = new List<OctetString>();

            foreach (byte[] pathentry in data)
            {
                list.Add(new OctetString(pathentry));
            }

            return (new SML_TreePath(list));
        }

        public static byte[][] ToDataSMLTreePath(SML_TreePath msg)
        {
            var list = new System.Collections.Generic.List<byte[]>();

            foreach (OctetString pathentry in msg.PathEntries)
            {
                list.Add(pathentry.Value);
            }

            return (list.ToArray());
        }


        /// <summary>
        /// Converts a parameter tree depth-first, recursing into each child before adding it to the
        /// list, so the recursion depth equals the tree depth. A root with two children, one of
        /// which has its own child, yields four SML_Tree nodes. The name is set on every node, the
        /// value only when parameterValue is non-null.
        /// </summary>
        public static SML_Tree ToMessage(SMLTree dataTree)
        {
            var msgTree = new SML_Tree();
            msgTree.ParameterName = new OctetString(dataTree.parameterName);

            if (dataTree.parameterValue != null)
            {
                msgTree.ParameterValue = new SML_ProcParValue();
                msgTree.ParameterValue.SetChoiceObject(ToChoiceMsgSMLProcParValue(dataTree.parameterValue.Item));
            }

            // A null child_List and an empty one are treated alike and leave Child_List unset.
            // Since ToData leaves child_List as constructed when Child_List is absent, an empty
            // array does not come back as an empty array after a round trip.
            if ((dataTree.child_List != null) && (dataTree.child_List.Length > 0))
            {
                var list = new List<SML_Tree>();

                foreach (SMLTree smlEntry in dataTree.child_List)
                {
                    list.Add(ToMessage(smlEntry));
                }

                msgTree.Child_List = new List_of_SML_Tree(list);
            }

            return (msgTree);
        }

        /// <summary>
        /// Wire-to-data mirror of the tree conversion. It reads ParameterValue and Child_List only
        /// when IsAnyValueSet marks them present and recurses once per child.
        /// </summary>
        public static SMLTree ToData(SML_Tree msg)
        {
            var dataTree = new SMLTree();
            dataTree.parameterName= msg.ParameterName.Value;

            if (msg.ParameterValue.IsAnyValueSet)
            {
                dataTree.parameterValue = new SMLProcParValue();
                dataTree.parameterValue.Item = ToChoiceDataSMLProcParValue(msg.ParameterValue.ChoiceObject);
            }

            if (msg.Child_List.IsAnyValueSet)
            {
                var list = new List<SMLTree>();

                foreach (SML_Tree msgEntry in msg.Child_List.TreeEntries)
                {
                    list.Add(ToData(msgEntry));
                }

                dataTree.child_List = list.ToArray();
            }

            return (dataTree);
        }


        public static SML_List ToMessage(SMLListEntry[] data)
        {
            // Converts list entries one by one in order; the entry converters below do the field
            // work, and the result holds one wire entry per input entry.
            var list = new System.Collections.Generic.List<SML_ListEntry>();

            foreach (SMLListEntry e in data)
            {
                list.Add(ToMessage(e));
            }

            return (new SML_List(list));
        }

        public static SMLListEntry[] ToData(SML_List msg)
        {
            var list = new System.Collections.Generic.List<SMLListEntry>();

            foreach (SML_ListEntry e in msg.ListEntries)
            {
                list.Add(ToData(e));
            }

            return (list.ToArray());
        }

        /// <summary>
        /// Status and value come from GetImplStatusChoice and GetImplValueChoice as untyped objects
        /// and are matched to wire types by runtime type. Status, valTime, unit and scaler are
        /// optional and tested for null. The value choice is set on every entry, and valueSignature
        /// is skipped when null or empty.
        /// </summary>
        public static SML_ListEntry ToMessage(SMLListEntry data)
        {
            var msg = new SML_ListEntry();
            msg.ObjName = new OctetString(data.objName);

            if (data.GetImplStatusChoice() != null)
            {
                msg.Status = new SML_Status();
                msg.Status.SetChoiceObject(ToChoiceMsgSMLStatus(data.GetImplStatusChoice()));
            }

            if (data.valTime != null)
            {
                msg.ValTime = new SML_Time();
                msg.ValTime.SetChoiceObject(ToChoiceMsgSMLTime(data.valTime.Item)); ;
            }

            if (data.unit != null)
            {
                // unit and scaler are nullable on the data side; the explicit casts run only after
                // the null test, so they never meet an empty value.
                msg.Unit = new SML_Unit((byte)data.unit);
            }

            if (data.scaler != null)
            {
                msg.Scaler = new Integer8((sbyte)data.scaler);
            }

            msg.Value.SetChoiceObject(ToChoiceMsgSMLValue(data.GetImplValueChoice()));

            if (!IsNullOrEmpty(data.valueSignature))
            {
                msg.ValueSignature =new SML_Signature(data.valueSignature);
            }

            return msg;
        }

        /// <summary>
        /// Reverse of the list-entry conversion: each optional wire member is copied only when
        /// present, and Unit's value is narrowed to byte as in ToData(SML_Unit).
        /// </summary>
        public static SMLListEntry ToData(SML_ListEntry msg)
        {
            var data = new SMLListEntry();
            data.objName = msg.ObjName.Value;

            if (msg.Status.IsAnyValueSet)
            {
                data.SetImplStatusChoice(ToChoiceDataSMLStatus(msg.Status.ChoiceObject));
            }

            if (msg.ValTime.IsAnyValueSet)
            {
                data.valTime = new SMLTime() { Item= ToChoiceDataSMLTime(msg.ValTime.ChoiceObject) }; ;
            }

            if (msg.Unit.IsAnyValueSet)
            {
                data.unit = (byte)msg.Unit.Value;
            }

            if (msg.Scaler.IsAnyValueSet)
            {
                data.scaler = msg.Scaler.Value;
            }

            data.SetImplValueChoice(ToChoiceDataSMLValue(msg.Value.ChoiceObject));

            if (msg.ValueSignature.IsAnyValueSet)
            {
                data.valueSignature= msg.ValueSignature.Value;
            }

            return (data);
        }


        /// <summary>
        /// Converts period entries in order; a null array throws in the foreach, and an empty one
        /// gives an empty wire list.
        /// </summary>
        public static List_of_SML_PeriodEntry ToMessage(SMLPeriodEntry[] data)
        {
            var list = new System.Collections.Generic.List<SML_PeriodEntry>();

            foreach (SMLPeriodEntry e in data)
            {
                list.Add(ToMessage(e));
            }

            return (new List_of_SML_PeriodEntry(list));
        }

        public static SMLPeriodEntry[] ToData(List_of_SML_PeriodEntry msg)
        {
            var list = new System.Collections.Generic.List<SMLPeriodEntry>();

            foreach (SML_PeriodEntry e in msg.PeriodListEntries)
            {
                list.Add(ToData(e));
            }

            return (list.ToArray());
        }

        /// <summary>
        /// Unlike a list entry, a period entry has mandatory unit and scaler: the casts from their
        /// nullable fields throw InvalidOperationException when either is null. Only valueSignature
        /// is optional, again with an empty array treated as absent.
        /// </summary>
        public static SML_PeriodEntry ToMessage(SMLPeriodEntry data)
        {
            var msg = new SML_PeriodEntry();
            msg.ObjName = new OctetString(data.objName);
            msg.Unit = new SML_Unit((byte)data.unit);
            msg.Scaler = new Integer8((sbyte)data.scaler);
            msg.Value = new SML_Value();
            msg.Value.SetChoiceObject(ToChoiceMsgSMLValue(data.GetImplValueChoice()));

            if (!IsNullOrEmpty(data.valueSignature))
            {
                msg.ValueSignature = new SML_Signature(data.valueSignature);
            }

            return msg;
        }

        /// <summary>
        /// Every member except ValueSignature is read without a presence test.
        /// </summary>
        public static SMLPeriodEntry ToData(SML_PeriodEntry msg)
        {
            var data = new SMLPeriodEntry();
            data.objName = msg.ObjName.Value;
            data.unit = (byte)msg.Unit.Value;
            data.scaler = msg.Scaler.Value;
            data.SetImplValueChoice(ToChoiceDataSMLValue(msg.Value.ChoiceObject));

            if (msg.ValueSignature.IsAnyValueSet)
            {
                data.valueSignature= msg.ValueSignature.Value;
            }

            return (data);
        }

        public static List_of_SML_ProfObjHeaderEntry ToMessage(SMLProfObjHeaderEntry[] data)
        {
            var list = new System.Collections.Generic.List<SML_ProfObjHeaderEntry>();

            foreach (SMLProfObjHeaderEntry e in data)
            {
                list.Add(ToMessage(e));
            }

            return (new List_of_SML_ProfObjHeaderEntry(list));
        }

        public static SMLProfObjHeaderEntry[] ToData(List_of_SML_ProfObjHeaderEntry msg)
        {
            var list = new System.Collections.Generic.List<SMLProfObjHeaderEntry>();

            foreach (SML_ProfObjHeaderEntry e in msg.ProfObjHeaderEntries)
            {
                list.Add(ToData(e));
            }

            return (list.ToArray());
        }

        /// <summary>
        /// Header entries carry only name, unit and scaler, all required. The unit goes through
        /// ToMessageSMLUnit to get the SML_Unit type rather than the Unsigned8 that ToMessage(byte)
        /// would give.
        /// </summary>
        public static SML_ProfObjHeaderEntry ToMessage(SMLProfObjHeaderEntry data)
        {
            return (new SML_ProfObjHeaderEntry
            {
                ObjName = ToMessage(data.objName),
                Unit = ToMessageSMLUnit((byte)data.unit),
                Scaler = ToMessage((sbyte)data.scaler)
            });
        }

        public static SMLProfObjHeaderEntry ToData(SML_ProfObjHeaderEntry msg)
        {
            return (new SMLProfObjHeaderEntry
            {
                objName = ToData(msg.ObjName),
                unit = ToData(msg.Unit),
                scaler = ToData(msg.Scaler)
            });
        }

        public static List_of_SML_ProfObjPeriodEntry ToMessage(SMLProfObjPeriodEntry[] data)
        {
            var list = new System.Collections.Generic.List<SML_ProfObjPeriodEntry>();

            foreach (SMLProfObjPeriodEntry e in data)
            {
                list.Add(ToMessage(e));
            }

            return (new List_of_SML_ProfObjPeriodEntry(list));
        }

        public static SMLProfObjPeriodEntry[] ToData(List_of_SML_ProfObjPeriodEntry msg)
        {
            var list = new System.Collections.Generic.List<SMLProfObjPeriodEntry>();

            foreach (SML_ProfObjPeriodEntry e in msg.ProfObjPeriodEntries)
            {
                list.Add(ToData(e));
            }

            return (list.ToArray());
        }

        /// <summary>
        /// Each period entry needs valTime, status, value_List and periodSignature: status.Value
        /// throws InvalidOperationException when status is null, and ToSMLSignature dereferences
        /// the signature array.
        /// </summary>
        public static SML_ProfObjPeriodEntry ToMessage(SMLProfObjPeriodEntry data)
        {
            var msg = new SML_ProfObjPeriodEntry();
            msg.ValTime.SetChoiceObject(ToChoiceMsgSMLTime(data.valTime.Item));
            msg.Status = SMLTF.ToMessage(data.status.Value);
            msg.ValueList = ToMessage(data.value_List);
            msg.PeriodSignature = SMLTF.ToSMLSignature(data.periodSignature);

            return (msg);
        }

        /// <summary>
        /// PeriodSignature is the only member read conditionally; the time choice is wrapped in a
        /// new SMLTime.
        /// </summary>
        public static SMLProfObjPeriodEntry ToData(SML_ProfObjPeriodEntry msg)
        {
            var data = new SMLProfObjPeriodEntry();
            data.valTime = new SMLTime() { Item = ToChoiceDataSMLTime(msg.ValTime.ChoiceObject) };
            data.status = SMLTF.ToData(msg.Status);
            data.value_List = ToData(msg.ValueList);

            if (msg.PeriodSignature.IsAnyValueSet)
            {
                data.periodSignature = SMLTF.ToData(msg.PeriodSignature);
            }

            return (data);
        }


        /// <summary>
        /// Value entries are converted in order, and the reverse method builds a new outer array
        /// from the wire list.
        /// </summary>
        public static List_of_SML_ValueEntry ToMessage(SMLValueEntry[] data)
        {
            var list = new System.Collections.Generic.List<SML_ValueEntry>();

            foreach (SMLValueEntry e in data)
            {
                list.Add(ToMessage(e));
            }

            return (new List_of_SML_ValueEntry(list));
        }

        public static SMLValueEntry[] ToData(List_of_SML_ValueEntry msg)
        {
            var list = new System.Collections.Generic.List<SMLValueEntry>();

            foreach (SML_ValueEntry e in msg.ValueListEntries)
            {
                list.Add(ToData(e));
            }


            return (list.ToArray());
        }

        /// <summary>
        /// The value choice and the signature are both written unconditionally, whereas reading
        /// back treats the signature as optional.
        /// </summary>
        public static SML_ValueEntry ToMessage(SMLValueEntry data)
        {
            var msg = new SML_ValueEntry();
            msg.Value.SetChoiceObject(ToChoiceMsgSMLValue(data.GetImplValueChoice()));
            msg.ValueSignature = SMLTF.ToSMLSignature(data.valueSignature); ;

            return msg;
        }

        public static SMLValueEntry ToData(SML_ValueEntry msg)
        {
            var data = new SMLValueEntry();
            data.SetImplValueChoice(ToChoiceDataSMLValue(msg.Value.ChoiceObject));

            if (msg.ValueSignature.IsAnyValueSet)
            {
                data.valueSignature = SMLTF.ToData(msg.ValueSignature);
            }

            return (data);
        }


        /// <summary>
        /// A tuple entry has no optional members: every nullable numeric field is read through
        /// .Value, which throws InvalidOperationException at the first one that is null. The fields
        /// come in unit, scaler and value groups, with one signature after the pA, R1 and R4 groups
        /// and another after the mA, R2 and R3 groups.
        /// </summary>
        public static SML_TupelEntry ToMessage(SMLTupelEntry data)
        {
            var msg = new SML_TupelEntry
            {
                ServerId = new OctetString(data.serverId),
                SecIndex = new SML_Time()
            };
            msg.SecIndex.SetChoiceObject(ToChoiceMsgSMLTime(data.secIndex.Item));
            msg.Status = new Unsigned64(data.status.Value);
            msg.Unit_pA = new SML_Unit(data.unit_pA.Value);
            msg.Scaler_pA = new Integer8(data.scaler_pA.Value);
            msg.Value_pA = new Integer64(data.value_pA.Value);
            msg.Unit_R1 = new SML_Unit(data.unit_R1.Value);
            msg.Scaler_R1 = new Integer8(data.scaler_R1.Value);
            msg.Value_R1 = new Integer64(data.value_R1.Value);
            msg.Unit_R4 = new SML_Unit(data.unit_R4.Value);
            msg.Scaler_R4 = new Integer8(data.scaler_R4.Value);
            msg.Value_R4 = new Integer64(data.value_R4.Value);
            msg.Signature_pA_R1_R4 = new OctetString(data.signature_pA_R1_R4);
            msg.Unit_mA = new SML_Unit(data.unit_mA.Value);
            msg.Scaler_mA = new Integer8(data.scaler_mA.Value);
            msg.Value_mA = new Integer64(data.value_mA.Value);
            msg.Unit_R2 = new SML_Unit(data.unit_R2.Value);
            msg.Scaler_R2 = new Integer8(data.scaler_R2.Value);
            msg.Value_R2 = new Integer64(data.value_R2.Value);
            msg.Unit_R3 = new SML_Unit(data.unit_R3.Value);
            msg.Scaler_R3 = new Integer8(data.scaler_R3.Value);
            msg.Value_R3 = new Integer64(data.value_R3.Value);
            msg.Signature_mA_R2_R3 = new OctetString(data.signature_mA_R2_R3);

            return (msg);
        }

        public static SMLTupelEntry ToData(SML_TupelEntry msg)
        {
            // Unit values are narrowed to byte, and the time index is rebuilt into an SMLTime; all
            // other wire values are copied straight into the data fields.
            var data = new SMLTupelEntry()
            {
                serverId = msg.ServerId.Value,
                secIndex = new SMLTime { Item = ToChoiceDataSMLTime(msg.SecIndex.ChoiceObject) },
                status = msg.Status.Value,
                unit_pA = (byte)msg.Unit_pA.Value,
                scaler_pA = msg.Scaler_pA.Value,
                value_pA = msg.Value_pA.Value,
                unit_R1 = (byte)msg.Unit_R1.Value,
                scaler_R1 = msg.Scaler_R1.Value,
                value_R1 = msg.Value_R1.Value,
                unit_R4 = (byte)msg.Unit_R4.Value,
                scaler_R4 = msg.Scaler_R4.Value,
                value_R4 = msg.Value_R4.Value,
                signature_pA_R1_R4 = msg.Signature_pA_R1_R4.Value,
                unit_mA = (byte)msg.Unit_mA.Value,
                scaler_mA = msg.Scaler_mA.Value,
                value_mA = msg.Value_mA.Value,
                unit_R2 = (byte)msg.Unit_R2.Value,
                scaler_R2 = msg.Scaler_R2.Value,
                value_R2 = msg.Value_R2.Value,
                unit_R3 = (byte)msg.Unit_R3.Value,
                scaler_R3 = msg.Scaler_R3.Value,
                value_R3 = msg.Value_R3.Value,
                signature_mA_R2_R3 = msg.Signature_mA_R2_R3.Value,
            };

            return (data);
        }


        /// <summary>
        /// Time, status and simple value are all required. Status and value arrive as untyped
        /// objects from the data object's Impl accessors, and ToChoiceMsgSMLStatus returns null for
        /// a status that is not an unsigned integral type.
        /// </summary>
        public static SML_TimestampedValue ToMessage(SMLTimestampedValue data)
        {
            var msg = new SML_TimestampedValue();
            msg.SmlTime = new SML_Time();
            msg.SmlTime.SetChoiceObject(ToChoiceMsgSMLTime(data.smlTime.Item));

            msg.Status = new SML_Status();
            msg.Status.SetChoiceObject(ToChoiceMsgSMLStatus(data.GetImplStatusChoice()));


            msg.SmlSimpleValue = new SML_SimpleValue();
            msg.SmlSimpleValue.SetChoiceObject(ToChoiceMsgSMLSimpleValue(data.GetImplValueChoice()));

            return (msg);
        }

        public static SMLTimestampedValue ToData(SML_TimestampedValue msg)
        {
            var data = new SMLTimestampedValue();

            // Every member is read without a presence test, and each choice is converted back
            // through its matching ToChoiceData method.
            data.smlTime = new SMLTime { Item = ToChoiceDataSMLTime(msg.SmlTime.ChoiceObject) };
            data.SetImplStatusChoice(ToChoiceDataSMLStatus(msg.Status.ChoiceObject));
            data.SetImplValueChoice(ToChoiceDataSMLSimpleValue(msg.SmlSimpleValue.ChoiceObject));

            return (data);
        }

        // SMLObject

        public static SMLObject ToChoiceMsgSMLProcParValue(object data)
        {
            // Maps the five procedure-parameter value kinds by runtime type.
            // SMLProcParValueSmlValue and SMLTime are wrappers whose Item holds the real choice,
            // so each gets a fresh wire container whose choice is set from Item; the other three
            // kinds have direct converters. Anything else returns null, which ToMessage(SMLTree)
            // then sets as the choice.
            if (data is SMLProcParValueSmlValue)
            {
                var v = new SML_Value();
                v.SetChoiceObject(ToChoiceMsgSMLValue(((SMLProcParValueSmlValue)data).Item));

                return (v);
            }
            else if (data is SMLPeriodEntry)
            {
                return (ToMessage((SMLPeriodEntry)data));
            }
            else if (data is SMLTupelEntry)
            {
                return (ToMessage((SMLTupelEntry)data));
            }
            else if (data is SMLTime)
            {
                var v = new SML_Time();
                v.SetChoiceObject(ToChoiceMsgSMLTime(((SMLTime)data).Item));

                return (v);
            }
            else if (data is SMLListEntry)
            {
                return (ToMessage((SMLListEntry)data));
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Inverse mapping. An SML_Value is rewrapped in SMLProcParValueSmlValue so that the data
        /// side can tell it apart from the other kinds.
        /// </summary>
        public static object ToChoiceDataSMLProcParValue(SMLObject msg)
        {
            if (msg is SML_Value)
            {
                return (new SMLProcParValueSmlValue() { Item = ToChoiceDataSMLValue(((SML_Value)msg).ChoiceObject) });
            }
            else if (msg is SML_PeriodEntry)
            {
                return (ToData((SML_PeriodEntry)msg));
            }
            else if (msg is SML_TupelEntry)
            {
                return (ToData((SML_TupelEntry)msg));
            }
            else if (msg is SML_Time)
            {
                return (new SMLTime() { Item = ToChoiceDataSMLTime(((SML_Time)msg).ChoiceObject) });
            }
            else if (msg is SML_ListEntry)
            {
                return (ToData((SML_ListEntry)msg));
            }
            else
            {
                return (null);
            }
        }


        /// <summary>
        /// A boxed value type matches only its exact type in an is-test, so the order of the
        /// primitive branches does not change the outcome: a boxed int 7 becomes Integer32(7) and a
        /// boxed (byte)7 becomes Unsigned8(7). A byte array becomes an OctetString built from that
        /// array directly, and an SMLListType recurses into ToChoiceMsgSMLListType. Any other type,
        /// such as a string or a decimal, yields null.
        /// </summary>
        public static SMLObject ToChoiceMsgSMLValue(object data)
        {
            if (data is bool)
            {
                return (new Bool((bool)data));
            }
            else if (data is byte[])
            {
                return (new OctetString((byte[])data));
            }
            else if (data is short)
            {
                return (new Integer16((short)data));
            }
            else if (data is int)
            {
                return (new Integer32((int)data));
            }
            else if (data is long)
            {
                return (new Integer64((long)data));
            }
            else if (data is sbyte)
            {
                return (new Integer8((sbyte)data));
            }
            else if (data is ushort)
            {
                return (new Unsigned16((ushort)data));
            }
            else if (data is uint)
            {
                return (new Unsigned32((uint)data));
            }
            else if (data is ulong)
            {
                return (new Unsigned64((ulong)data));
            }
            else if (data is byte)
            {
                return (new Unsigned8((byte)data));
            }
            else if (data is SMLListType)
            {
                var v = new SML_ListType();
                v.SetChoiceObject(ToChoiceMsgSMLListType(((SMLListType)data).Item));

                return (v);
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Returns each wire value boxed as its C# counterpart. For an OctetString this is its
        /// Value array as held by the wire object, without the Array.Copy done in
        /// ToData(OctetString).
        /// </summary>
        public static object ToChoiceDataSMLValue(SMLObject msg)
        {
            if (msg is Bool)
            {
                return (((Bool)msg).Value);
            }
            else if (msg is OctetString)
            {
                return (((OctetString)msg).Value);
            }
            else if (msg is Integer16)
            {
                return (((Integer16)msg).Value);
            }
            else if (msg is Integer32)
            {
                return (((Integer32)msg).Value);
            }
            else if (msg is Integer64)
            {
                return (((Integer64)msg).Value);
            }
            else if (msg is Integer8)
            {
                return (((Integer8)msg).Value);
            }
            else if (msg is Unsigned16)
            {
                return (((Unsigned16)msg).Value);
            }
            else if (msg is Unsigned32)
            {
                return (((Unsigned32)msg).Value);
            }
            else if (msg is Unsigned64)
            {
                return (((Unsigned64)msg).Value);
            }
            else if (msg is Unsigned8)
            {
                return (((Unsigned8)msg).Value);
            }
            else if (msg is SML_ListType)
            {
                return (new SMLListType() { Item= ToChoiceDataSMLListType(((SML_ListType)msg).ChoiceObject) });
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Same mapping as ToChoiceMsgSMLValue without the list-type branch, so an SMLListType
        /// passed here returns null.
        /// </summary>
        public static SMLObject ToChoiceMsgSMLSimpleValue(object data)
        {
            if (data is bool)
            {
                return (new Bool((bool)data));
            }
            else if (data is byte[])
            {
                return (new OctetString((byte[])data));
            }
            else if (data is short)
            {
                return (new Integer16((short)data));
            }
            else if (data is int)
            {
                return (new Integer32((int)data));
            }
            else if (data is long)
            {
                return (new Integer64((long)data));
            }
            else if (data is sbyte)
            {
                return (new Integer8((sbyte)data));
            }
            else if (data is ushort)
            {
                return (new Unsigned16((ushort)data));
            }
            else if (data is uint)
            {
                return (new Unsigned32((uint)data));
            }
            else if (data is ulong)
            {
                return (new Unsigned64((ulong)data));
            }
            else if (data is byte)
            {
                return (new Unsigned8((byte)data));
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Same as ToChoiceDataSMLValue without the SML_ListType branch, so a list type on the wire
        /// gives null here.
        /// </summary>
        public static object ToChoiceDataSMLSimpleValue(SMLObject msg)
        {
            if (msg is Bool)
            {
                return (((Bool)msg).Value);
            }
            else if (msg is OctetString)
            {
                return (((OctetString)msg).Value);
            }
            else if (msg is Integer16)
            {
                return (((Integer16)msg).Value);
            }
            else if (msg is Integer32)
            {
                return (((Integer32)msg).Value);
            }
            else if (msg is Integer64)
            {
                return (((Integer64)msg).Value);
            }
            else if (msg is Integer8)
            {
                return (((Integer8)msg).Value);
            }
            else if (msg is Unsigned16)
            {
                return (((Unsigned16)msg).Value);
            }
            else if (msg is Unsigned32)
            {
                return (((Unsigned32)msg).Value);
            }
            else if (msg is Unsigned64)
            {
                return (((Unsigned64)msg).Value);
            }
            else if (msg is Unsigned8)
            {
                return (((Unsigned8)msg).Value);
            }
            else
            {
                return (null);
            }
        }


        /// <summary>
        /// Three list-type kinds are handled: an SMLTime wrapper becomes an SML_Time holding its
        /// converted choice, a timestamped value goes through its own converter, and an
        /// SMLCosemValue becomes an SML_CosemValue. The first test returns on a match, so the plain
        /// if that follows behaves like the rest of the else-if chain.
        /// </summary>
        public static SMLObject ToChoiceMsgSMLListType(object data) 
        {
            if (data is SMLTime)
            {
                var v = new SML_Time();
                v.SetChoiceObject(ToChoiceMsgSMLTime(((SMLTime)data).Item));

                return (v);
            }
            if (data is SMLTimestampedValue)
            {
                return (ToMessage((SMLTimestampedValue)data));
            }
            else if (data is SMLCosemValue)
            {
                var v = new SML_CosemValue();
                v.SetChoiceObject(ToChoiceMsgSMLCosemValue(((SMLCosemValue)data).Item));

                return (v);
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// The cosem branch casts the result of ToChoiceDataSMLCosemValue to
        /// SMLCosemValueScalerUnit. That method returns either this type or null, and casting null
        /// to a class type succeeds, so Item is null for an unknown cosem choice.
        /// </summary>
        public static object ToChoiceDataSMLListType(SMLObject msg)
        {
            if (msg is SML_Time)
            {
                return (new SMLTime() { Item= ToChoiceDataSMLTime(((SML_Time)msg).ChoiceObject) });
            }
            if (msg is SML_TimestampedValue)
            {
                return (ToData((SML_TimestampedValue)msg));
            }
            else if (msg is SML_CosemValue)
            {
                return (new SMLCosemValue() { Item= (SMLCosemValueScalerUnit)ToChoiceDataSMLCosemValue(((SML_CosemValue)msg).ChoiceObject) });
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Only unsigned integral types are accepted as a status; a status stored as an int, for
        /// example 3 rather than (byte)3, falls through to null.
        /// </summary>
        public static SMLObject ToChoiceMsgSMLStatus(object data)
        {
            if (data is byte)
            {
                return (new Unsigned8((byte)data));
            }
            else if(data is ushort)
            {
                return (new Unsigned16((ushort)data));
            }
            else if (data is uint)
            {
                return (new Unsigned32((uint)data));
            }
            else if (data is ulong)
            {
                return (new Unsigned64((ulong)data));
            }
            else
            {
                return (null);
            }
        }

        public static object ToChoiceDataSMLStatus(SMLObject msg)
        {
            if (msg is Unsigned8)
            {
                return (((Unsigned8)msg).Value);
            }
            else if (msg is Unsigned16)
            {
                return (((Unsigned16)msg).Value);
            }
            else if (msg is Unsigned32)
            {
                return (((Unsigned32)msg).Value);
            }
            else if (msg is Unsigned64)
            {
                return (((Unsigned64)msg).Value);
            }
            else
            {
                return (null);
            }
        }


        /// <summary>
        /// A uint is sent as a plain Unsigned32, and a DateTime becomes an SML_Timestamp holding
        /// the seconds since 1970 computed by SMLUtilities. An SMLTimestampLocal becomes that
        /// timestamp plus its two Integer16 offsets. Other types give null.
        /// </summary>
        public static SMLObject ToChoiceMsgSMLTime(object data)
        {
            if (data is uint)
            {
                return (new Unsigned32((uint)data));
            }
            else if (data is System.DateTime)
            {
                return (new SML_Timestamp(SMLUtilities.GetSecondsSince1970((System.DateTime)data)));
            }
            else if (data is SMLTimestampLocal)
            {
                // SML_Timestamp
                var timestamp = new SML_Timestamp(SMLUtilities.GetSecondsSince1970(((SMLTimestampLocal)data).timestamp));

                // Both offsets are nullable and read with .Value, so each must be set, or
                // InvalidOperationException is thrown.
                var localOffset = new Integer16(((SMLTimestampLocal)data).localOffset.Value);

                var summerTimeOffset = new Integer16(((SMLTimestampLocal)data).summerTimeOffset.Value);

                return (new SML_TimestampLocal(timestamp, localOffset, summerTimeOffset));
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Inverse: an Unsigned32 returns a boxed uint, an SML_Timestamp a DateTime from
        /// SMLUtilities.GetFromSecondsSince1970, and an SML_TimestampLocal an SMLTimestampLocal
        /// whose offsets are copied as read.
        /// </summary>
        public static object ToChoiceDataSMLTime(SMLObject msg)
        {
            if (msg is Unsigned32)
            {
                return (((Unsigned32)msg).Value);
            }
            else if (msg is SML_Timestamp)
            {
                return (SMLUtilities.GetFromSecondsSince1970(((SML_Timestamp)msg).Value));
            }
            else if (msg is SML_TimestampLocal)
            {
                return (new SMLTimestampLocal()
                {
                    timestamp= SMLUtilities.GetFromSecondsSince1970(((SML_TimestampLocal)msg).Timestamp.Value),
                    localOffset = ((SML_TimestampLocal)msg).LocalOffset.Value,
                    summerTimeOffset = ((SML_TimestampLocal)msg).SummerTimeOffset.Value,
                });
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Only the scaler-unit form of a cosem value is handled: its scaler becomes an Integer8
        /// and its unit an Unsigned8, both read from nullables through .Value.
        /// </summary>
        public static SMLObject ToChoiceMsgSMLCosemValue(object data)
        {
            if (data is SMLCosemValueScalerUnit)
            {
                return (new SML_CosemScalerUnit(new Integer8(((SMLCosemValueScalerUnit)data).scaler.Value),
                    new Unsigned8(((SMLCosemValueScalerUnit)data).unit.Value)));
            }
            else
            {
                return (null);
            }
        }

        public static object ToChoiceDataSMLCosemValue(SMLObject msg)
        {
            // Reverse of the above: the wire scaler and unit are copied into the data fields, and
            // any other cosem choice gives null.
            if (msg is SML_CosemScalerUnit)
            {
                return (new SMLCosemValueScalerUnit()
                {
                    scaler = ((SML_CosemScalerUnit)msg).Scaler.Value,
                    unit = ((SML_CosemScalerUnit)msg).Unit.Value,
                });
            }
            else
            {
                return (null);
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// Treats null and zero-length arrays alike. The optional byte-array fields in this class
        /// are checked with it, so such a field given as an empty array is not written to the wire.
        /// </summary>
        public static bool IsNullOrEmpty(byte[] ary)
        {
            return (ary == null || ary.Length == 0);
        }

        /// <summary>
        /// Raises SMLClientMemberNullException for a null or empty array, with the name passed by
        /// the caller, such as "clientId". It is used for the mandatory members of the open
        /// request, the open response and the list request.
        /// </summary>
        public static void ThrowIfNullOrEmpty(string memeber, byte[] ary)
        {
            if (IsNullOrEmpty(ary))
            {
                throw new SMLClientMemberNullException(memeber);
            }
        }

        #endregion

    }
}
