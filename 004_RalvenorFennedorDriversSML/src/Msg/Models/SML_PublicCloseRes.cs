using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Used to create SML_PublicCloseRess Objects.
    /// </summary>
    public sealed class SML_PublicCloseRes : SML_Response
    {
        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_PublicCloseRes";

        /// <summary>
        ///     Holds the signiature
        /// </summary>
        private SML_Signature _globalSignature;


        /// <summary>
        ///     Meta Object Name of SML_PublicCloseRes
        /// </summary>
        public SML_PublicCloseRes() : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        ///     Meta Object Name of SML_PublicCloseRes
        /// </summary>
        /// <param name="xmlElemName">Set new xmlElement name</param>
        /// <param name="varName">Set new variable name</param>
        /// <param name="isOptional">
        ///     true = present
        ///     false = no present
        /// </param>
        public SML_PublicCloseRes(string xmlElemName, string varName, bool isOptional) : base()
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
        public SML_PublicCloseRes(SML_Signature globalSignature) : base()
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

        private void CreateMembers()
        {
            // A mandatory response counts as already set, while an optional one starts as not set
            // until a value arrives.
            IsAnyValueSet = !IsOptional;
            // The global signature is optional here as well.
            _globalSignature = new SML_Signature(Resources.XML_EN_globalSignature, "globalSignature", true);
            _SeqArray = new SMLObject[] {_globalSignature};
        }
    }
}
