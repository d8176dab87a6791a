using System.IO;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Used to create SML_PublicCloseReqs Objects.
    /// </summary>
    public sealed class SML_PublicCloseReq : SML_Request
    {
        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_PublicCloseReq";

        /// <summary>
        ///     Holds the signiature
        /// </summary>
        private SML_Signature _globalSignature;

        /// <summary>
        ///     Meta Object Name of SML_PublicCloseReq
        /// </summary>
        public SML_PublicCloseReq() : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        ///     Meta Object Name of SML_PublicCloseReq
        /// </summary>
        /// <param name="xmlElemName">Set new xmlElement name</param>
        /// <param name="varName">Set new variable name</param>
        /// <param name="isOptional">
        ///     true = present
        ///     false = no present
        /// </param>
        public SML_PublicCloseReq(string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        ///     Get/Set the signiture
        /// </summary>
        public SML_Signature GlobalSignature
        {
            get => _globalSignature;
            set => SetGlobalSignature(value);
        }

        /// <summary>
        ///     Full constructor
        /// </summary>
        /// <param name="globalSignature">Set Sml signiture</param>
        public SML_PublicCloseReq(SML_Signature globalSignature) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetGlobalSignature(globalSignature);
        }

        private void SetGlobalSignature(SML_Signature globalSignature)
        {
            _globalSignature = SetMember(_globalSignature, globalSignature);
            _SeqArray[0] = _globalSignature;
        }

        /// <summary>
        ///     Constructor with stream
        /// </summary>
        /// <param name="stream">Given stream</param>
        public SML_PublicCloseReq(MemoryStream stream)
        {
            // This constructor sets the meta name and creates the members before Decode runs.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            Decode(stream);
        }

        private void CreateMembers()
        {
            // This runs after SetMetaData in the metadata constructor, so an optional request
            // starts as not set and a mandatory one starts as set. In the default constructor it
            // uses whatever IsOptional the base class left.
            IsAnyValueSet = !IsOptional;
            // The global signature is optional, so a close request may hold no signature at all.
            _globalSignature = new SML_Signature(Resources.XML_EN_globalSignature, "globalSignature", true);
            // The signature is the only element in the sequence, so the setter writes it to slot
            // 0.
            _SeqArray = new SMLObject[] {_globalSignature};
        }
    }
}
