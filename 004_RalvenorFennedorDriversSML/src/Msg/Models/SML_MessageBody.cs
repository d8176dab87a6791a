/*
 * Represents the body of an SML message as a tagged choice: a 16-bit tag drawn from ChoiceTypes
 * selects which of fourteen request or response types ChoiceObject holds. When building a message,
 * the typed constructors and SetChoiceObject route each type to a private setter. That setter sets
 * the tag, renames the object's metadata and marks the choice as filled. When decoding,
 * CreateChoiceObject maps a read tag back to a fresh, empty instance through the same setters, so
 * each type is paired with its tag in one place. ToString prints the tag and the held object, or a
 * null form when nothing is set.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_MessageBody : SMLChoiceTag32
    {

        public const string ConstSMLObjName = "SML_MessageBody";

        /// <summary>
        /// Tag values as encoded. A request and its response share the high byte and differ only in
        /// the low byte (0x100 open request, 0x101 open response). SetProcParameterRequest has no
        /// response member, and AttentionResponse stands apart at 0xFF01.
        /// </summary>
        public enum ChoiceTypes
        {
            PublicOpenRequest = 0x100,
            PublicOpenResponse = 0x101,
            PublicCloseRequest = 0x200,
            PublicCloseResponse = 0x201,
            GetProfilePackRequest = 0x300,
            GetProfilePackResponse = 0x301,
            GetProfileListRequest = 0x400,
            GetProfileListResponse = 0x401,
            GetProcParameterRequest = 0x500,
            GetProcParameterResponse = 0x501,
            SetProcParameterRequest = 0x600,
            GetListRequest = 0x700,
            GetListResponse = 0x701,
            AttentionResponse = 0xFF01
        }

        /// <summary>
        /// XML element names for all fourteen choices, in the same order as ChoiceTypes. The
        /// setters use these same resource strings when renaming the chosen object, and every
        /// constructor assigns this array to XMLChoiceElementNames.
        /// </summary>
        public static string[] ChoiceXMLElemNames = { Resources.XML_EN_OpenRequest, Resources.XML_EN_OpenResponse, Resources.XML_EN_CloseRequest, Resources.XML_EN_CloseResponse, Resources.XML_EN_GetProfilePackRequest, Resources.XML_EN_GetProfilePackResponse, Resources.XML_EN_GetProfileListRequest, Resources.XML_EN_GetProfileListResponse, Resources.XML_EN_GetProcParameterRequest, Resources.XML_EN_GetProcParameterResponse, Resources.XML_EN_SetProcParameterRequest, Resources.XML_EN_GetListRequest, Resources.XML_EN_GetListResponse, Resources.XML_EN_AttentionResponse };

        /// <summary>
        /// Builds a body with no choice object and a tag that has no value yet; ChoiceObject and
        /// IsAnyValueSet are left untouched.
        /// </summary>
        public SML_MessageBody()
            : base()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            Tag = new Unsigned16(Resources.XML_EN_valUnsigned16, "Tag", false);
        }

        /// <summary>
        /// Same as the parameterless constructor but with full metadata; SML_Message creates its
        /// body member through this overload, with ConstImplicit as the element name.
        /// </summary>
        internal SML_MessageBody(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            Tag = new Unsigned16(Resources.XML_EN_valUnsigned16, "Tag", false);
        }

        /// <summary>
        /// The typed constructors do not create a blank tag, because the setter they call always
        /// assigns Tag.
        /// </summary>
        public SML_MessageBody(SML_PublicOpenReq request)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetPublicOpenRequest(request);
        }

        private void SetPublicOpenRequest(SML_PublicOpenReq request)
        {
            // Each setter takes its tag from ChoiceTypes, so what is encoded and what
            // CreateChoiceObject accepts are always the same numbers.
            Tag = new Unsigned16((ushort)ChoiceTypes.PublicOpenRequest, Resources.XML_EN_valUnsigned16, "Tag", false);
            // The passed object is changed in place: its XML element name and variable name are
            // overwritten, so the caller's instance carries the body's naming afterwards.
            request.SetMetaData(Resources.XML_EN_OpenRequest, ConstChoiceVarName);
            ChoiceObject = request;
            // Setting IsAnyValueSet switches ToString from the null form to the tag-and-choice
            // form.
            IsAnyValueSet = true;
        }

        public SML_MessageBody(SML_PublicOpenRes response)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetPublicOpenResponse(response);
        }
        /// <summary>
        /// Same pattern as SetPublicOpenRequest, with tag 0x101; each setter below differs only in
        /// its enum member and resource name.
        /// </summary>
        private void SetPublicOpenResponse(SML_PublicOpenRes response)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.PublicOpenResponse, Resources.XML_EN_valUnsigned16, "Tag", false);
            response.SetMetaData(Resources.XML_EN_OpenResponse, ConstChoiceVarName);
            ChoiceObject = response;
            IsAnyValueSet = true;
        }

        public SML_MessageBody(SML_PublicCloseReq request)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetPublicCloseRequest(request);
        }
        private void SetPublicCloseRequest(SML_PublicCloseReq request)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.PublicCloseRequest, Resources.XML_EN_valUnsigned16, "Tag", false);
            request.SetMetaData(Resources.XML_EN_CloseRequest, ConstChoiceVarName);
            ChoiceObject = request;
            IsAnyValueSet = true;
        }

        public SML_MessageBody(SML_PublicCloseRes response)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetPublicCloseResponse(response);
        }
        private void SetPublicCloseResponse(SML_PublicCloseRes response)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.PublicCloseResponse, Resources.XML_EN_valUnsigned16, "Tag", false);
            response.SetMetaData(Resources.XML_EN_CloseResponse, ConstChoiceVarName);
            ChoiceObject = response;
            IsAnyValueSet = true;
        }

        public SML_MessageBody(SML_GetProfilePackReq request)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetGetProfilePackRequest(request);
        }
        private void SetGetProfilePackRequest(SML_GetProfilePackReq request)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.GetProfilePackRequest, Resources.XML_EN_valUnsigned16, "Tag", false);
            request.SetMetaData(Resources.XML_EN_GetProfilePackRequest, ConstChoiceVarName);
            ChoiceObject = request;
            IsAnyValueSet = true;
        }

        public SML_MessageBody(SML_GetProfilePackRes response)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetGetProfilePackResponse(response);
        }
        private void SetGetProfilePackResponse(SML_GetProfilePackRes response)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.GetProfilePackResponse, Resources.XML_EN_valUnsigned16, "Tag", false);
            response.SetMetaData(Resources.XML_EN_GetProfilePackResponse, ConstChoiceVarName);
            ChoiceObject = response;
            IsAnyValueSet = true;
        }
        public SML_MessageBody(SML_GetProfileListReq request)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetGetProfileListRequest(request);
        }
        private void SetGetProfileListRequest(SML_GetProfileListReq request)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.GetProfileListRequest, Resources.XML_EN_valUnsigned16, "Tag", false);
            request.SetMetaData(Resources.XML_EN_GetProfileListRequest, ConstChoiceVarName);
            ChoiceObject = request;
            IsAnyValueSet = true;
        }

        public SML_MessageBody(SML_GetProfileListRes response)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetGetProfileListResponse(response);
        }
        private void SetGetProfileListResponse(SML_GetProfileListRes response)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.GetProfileListResponse, Resources.XML_EN_valUnsigned16, "Tag", false);
            response.SetMetaData(Resources.XML_EN_GetProfileListResponse, ConstChoiceVarName);
            ChoiceObject = response;
            IsAnyValueSet = true;
        }
        public SML_MessageBody(SML_GetProcParameterReq request)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetGetProcParameterRequest(request);
        }
        private void SetGetProcParameterRequest(SML_GetProcParameterReq request)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.GetProcParameterRequest, Resources.XML_EN_valUnsigned16, "Tag", false);
            request.SetMetaData(Resources.XML_EN_GetProcParameterRequest, ConstChoiceVarName);
            ChoiceObject = request;
            IsAnyValueSet = true;
        }

        public SML_MessageBody(SML_GetProcParameterRes response)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetGetProcParameterResponse(response);
        }
        private void SetGetProcParameterResponse(SML_GetProcParameterRes response)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.GetProcParameterResponse, Resources.XML_EN_valUnsigned16, "Tag", false);
            response.SetMetaData(Resources.XML_EN_GetProcParameterResponse, ConstChoiceVarName);
            ChoiceObject = response;
            IsAnyValueSet = true;
        }
        public SML_MessageBody(SML_SetProcParameterReq request)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetSetProcParameterRequest(request);
        }
        /// <summary>
        /// Tag 0x600 has no matching 0x601 member in ChoiceTypes, so a decoded 0x601 ends in the
        /// default branch of CreateChoiceObject.
        /// </summary>
        private void SetSetProcParameterRequest(SML_SetProcParameterReq request)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.SetProcParameterRequest, Resources.XML_EN_valUnsigned16, "Tag", false);
            request.SetMetaData(Resources.XML_EN_SetProcParameterRequest, ConstChoiceVarName);
            ChoiceObject = request;
            IsAnyValueSet = true;
        }
        public SML_MessageBody(SML_GetListReq request)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetGetListRequest(request);
        }
        private void SetGetListRequest(SML_GetListReq request)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.GetListRequest, Resources.XML_EN_valUnsigned16, "Tag", false);
            request.SetMetaData(Resources.XML_EN_GetListRequest, ConstChoiceVarName);
            ChoiceObject = request;
            IsAnyValueSet = true;
        }

        public SML_MessageBody(SML_GetListRes response)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetGetListResponse(response);
        }
        private void SetGetListResponse(SML_GetListRes response)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.GetListResponse, Resources.XML_EN_valUnsigned16, "Tag", false);
            response.SetMetaData(Resources.XML_EN_GetListResponse, ConstChoiceVarName);
            ChoiceObject = response;
            IsAnyValueSet = true;
        }
        public SML_MessageBody(SML_AttentionRes response)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetAttentionResponse(response);
        }
        /// <summary>
        /// 0xFF01 is the only tag outside the 0x100–0x701 range; it is still a plain Unsigned16
        /// value like the others.
        /// </summary>
        private void SetAttentionResponse(SML_AttentionRes response)
        {
            Tag = new Unsigned16((ushort)ChoiceTypes.AttentionResponse, Resources.XML_EN_valUnsigned16, "Tag", false);
            response.SetMetaData(Resources.XML_EN_AttentionResponse, ConstChoiceVarName);
            ChoiceObject = response;
            IsAnyValueSet = true;
        }


        /// <summary>
        /// Picks the setter by exact runtime type, so the tag always matches the object. Only the
        /// fourteen listed types are accepted; anything else, including a type derived from one of
        /// them, reaches the ArgumentException. A null argument fails at its GetType call with a
        /// NullReferenceException. Example: an SML_GetListRes instance leaves Tag at 0x701.
        /// </summary>
        public override void SetChoiceObject(SMLObject choiceObject)
        {
            if (choiceObject.GetType() == typeof(SML_PublicOpenReq))
            {
                SetPublicOpenRequest((SML_PublicOpenReq)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_PublicOpenRes))
            {
                SetPublicOpenResponse((SML_PublicOpenRes)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_PublicCloseReq))
            {
                SetPublicCloseRequest((SML_PublicCloseReq)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_PublicCloseRes))
            {
                SetPublicCloseResponse((SML_PublicCloseRes)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_GetProfilePackReq))
            {
                SetGetProfilePackRequest((SML_GetProfilePackReq)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_GetProfilePackRes))
            {
                SetGetProfilePackResponse((SML_GetProfilePackRes)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_GetProfileListReq))
            {
                SetGetProfileListRequest((SML_GetProfileListReq)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_GetProfileListRes))
            {
                SetGetProfileListResponse((SML_GetProfileListRes)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_GetProcParameterReq))
            {
                SetGetProcParameterRequest((SML_GetProcParameterReq)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_GetProcParameterRes))
            {
                SetGetProcParameterResponse((SML_GetProcParameterRes)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_SetProcParameterReq))
            {
                SetSetProcParameterRequest((SML_SetProcParameterReq)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_GetListReq))
            {
                SetGetListRequest((SML_GetListReq)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_GetListRes))
            {
                SetGetListResponse((SML_GetListRes)choiceObject);
                return;
            }
            if (choiceObject.GetType() == typeof(SML_AttentionRes))
            {
                SetAttentionResponse((SML_AttentionRes)choiceObject);
                return;
            }
            throw new ArgumentException(string.Format("Type '{0}' not allowed", choiceObject.GetType().ToString()));
        }

        /// <summary>
        /// The uint tag is cast directly to ChoiceTypes and matched. The chosen setter installs a
        /// new, empty object and reassigns Tag with the same number. Example: 0x401 installs an
        /// SML_GetProfileListRes, while 0x601 or 0x800 match no member and reach the default
        /// branch.
        /// </summary>
        protected override void CreateChoiceObject(uint tagValue)
        {
            switch ((ChoiceTypes)tagValue)
            {
                case ChoiceTypes.PublicOpenRequest:
                    SetPublicOpenRequest(new SML_PublicOpenReq());
                    break;
                case ChoiceTypes.PublicOpenResponse:
                    SetPublicOpenResponse(new SML_PublicOpenRes());
                    break;
                case ChoiceTypes.PublicCloseRequest:
                    SetPublicCloseRequest(new SML_PublicCloseReq());
                    break;
                case ChoiceTypes.PublicCloseResponse:
                    SetPublicCloseResponse(new SML_PublicCloseRes());
                    break;
                case ChoiceTypes.GetProfilePackRequest:
                    SetGetProfilePackRequest(new SML_GetProfilePackReq());
                    break;
                case ChoiceTypes.GetProfilePackResponse:
                    SetGetProfilePackResponse(new SML_GetProfilePackRes());
                    break;
                case ChoiceTypes.GetProfileListRequest:
                    SetGetProfileListRequest(new SML_GetProfileListReq());
                    break;
                case ChoiceTypes.GetProfileListResponse:
                    SetGetProfileListResponse(new SML_GetProfileListRes());
                    break;
                case ChoiceTypes.GetProcParameterRequest:
                    SetGetProcParameterRequest(new SML_GetProcParameterReq());
                    break;
                case ChoiceTypes.GetProcParameterResponse:
                    SetGetProcParameterResponse(new SML_GetProcParameterRes());
                    break;
                case ChoiceTypes.SetProcParameterRequest:
                    SetSetProcParameterRequest(new SML_SetProcParameterReq());
                    break;
                case ChoiceTypes.GetListRequest:
                    SetGetListRequest(new SML_GetListReq());
                    break;
                case ChoiceTypes.GetListResponse:
                    SetGetListResponse(new SML_GetListRes());
                    break;
                case ChoiceTypes.AttentionResponse:
                    SetAttentionResponse(new SML_AttentionRes());
                    break;
                // The message formats Tag.Value and this object's name, not tagValue, so it shows
                // whatever the Tag member holds at this point.
                default:
                    throw new SMLDecodeException(String.Format(Resources.SMLDecodeException_UnexpectedChoice, Tag.Value, SMLObjectName));
            }
        }

        /// <summary>
        /// For a set body the result is the object name, then Tag(...) holding the tag member
        /// formatted with {1:X2}, then Choice(...) holding the chosen object's own ToString.
        /// </summary>
        public override string ToString()
        {
            if (IsAnyValueSet)
            {
                return string.Format("{0}(Tag({1:X2})Choice({2}))", SMLObjectName, Tag, ChoiceObject.ToString());
            }
            return string.Format("{0}(null)", SMLObjectName);
        }
    }
}
