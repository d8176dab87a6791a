/*
 * Models a choice between three alternatives, each identified by an 8-bit tag: 1 for a time, 2 for
 * a timestamped value and 3 for a cosem value. The typed constructors and SetChoiceObject each
 * hand the object to one private setter per alternative. That setter sets Tag to the matching
 * number, renames the object's metadata to that alternative's XML element name, stores it as
 * ChoiceObject and marks a value as set. When decoding, CreateChoiceObject maps a tag byte to an
 * empty instance of the matching type through the same setters.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Properties;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// SML_ListType class
    /// <code>
    /// SML_ListType ::= CHOICE 
    /// {
    ///     smlTime(1)                           SML_Time,
    ///     smlTimestampedValue(2)               SML_TimestampedValue,
    ///     smlCosemValue(3)                     SML_CosemValue
    /// }
    /// </code>
    /// </summary>
    public sealed class SML_ListType : SMLChoiceTag8
    {
        /// <summary>
        /// Indicates the choice tags
        /// </summary>
        public enum ChoiceTypes : int
        {
            /// <summary>
            /// smlTime tag
            /// </summary>
            smlTime = 1,
            /// <summary>
            /// smlTimestampedValue tag
            /// </summary>
            smlTimestampedValue = 2,
            /// <summary>
            /// smlCosemValue tag
            /// </summary>
            smlCosemValue = 3,
        }

        /// <summary>
        /// Represents the ASN class name.
        /// </summary>
        public const string ConstSMLObjName = "SML_ListType";

        /// <summary>
        /// Listed in tag order 1, 2, 3. Every constructor assigns this one static array, so
        /// changing its contents affects all instances.
        /// </summary>
        private static string[] ChoiceXMLElemNames = new string[] {
                Resources.XML_EN_smlTime, 
                Resources.XML_EN_smlTimestampedValue, 
                Resources.XML_EN_smlCosemValue 
            };



        /// <summary>
        /// Creates an instance of <see cref="SML_ListType" /> class.
        /// </summary>
        public SML_ListType()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;

            // No alternative is chosen yet: Tag holds no numeric value and ChoiceObject is not
            // assigned here.
            Tag = new Unsigned8(Resources.XML_EN_valUnsigned8, "Tag", false);
        }

        internal SML_ListType(string xmlElemName, string varName, bool isOptional) 
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            // Same setup as the parameterless constructor, but with the caller's XML element name,
            // variable name and optional flag.
            Tag = new Unsigned8(Resources.XML_EN_valUnsigned8, "Tag", false);
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_ListType" /> class.
        /// </summary>
        /// <param name="time">The time.</param>
        public SML_ListType(SML_Time time)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;

            // No placeholder Tag is created first; SetTime creates the tagged one.
            SetTime(time);
        }

        private void SetTime(SML_Time time)
        {
            // Tag is replaced by a new object rather than updated, so a Tag reference held
            // elsewhere keeps the old value. For a time the tag byte becomes 1.
            Tag = new Unsigned8((byte)ChoiceTypes.smlTime, Resources.XML_EN_valUnsigned8, "Tag", false);
            // The caller's own instance is renamed in place and becomes ChoiceObject; no copy is
            // made.
            time.SetMetaData(Resources.XML_EN_smlTime, ConstChoiceVarName);
            ChoiceObject = time;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_ListType" /> class.
        /// </summary>
        /// <param name="timestampedValue">The timestamped value.</param>
        public SML_ListType(SML_TimestampedValue timestampedValue)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;

            SetTimestampedValue(timestampedValue);
        }

        private void SetTimestampedValue(SML_TimestampedValue timestampedValue)
        {
            Tag = new Unsigned8((byte)ChoiceTypes.smlTimestampedValue, Resources.XML_EN_valUnsigned8, "Tag", false);
            timestampedValue.SetMetaData(Resources.XML_EN_smlTimestampedValue, ConstChoiceVarName);
            ChoiceObject = timestampedValue;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_ListType" /> class.
        /// </summary>
        /// <param name="cosemValue">The cosem value.</param>
        public SML_ListType(SML_CosemValue cosemValue)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            
            SetCosemValue(cosemValue);
        }

        private void SetCosemValue(SML_CosemValue cosemValue)
        {
            Tag = new Unsigned8((byte)ChoiceTypes.smlCosemValue, Resources.XML_EN_valUnsigned8, "Tag", false);
            cosemValue.SetMetaData(Resources.XML_EN_smlCosemValue, ConstChoiceVarName);
            ChoiceObject = cosemValue;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Sets the choice object.
        /// </summary>
        /// <param name="choiceObject">The choice object.</param>
        public override void SetChoiceObject(SMLObject choiceObject)
        {

            // Exact type comparison, so an instance of a subclass of these types reaches the
            // ArgumentException branch. A null argument fails at GetType with a
            // NullReferenceException.
            if (choiceObject.GetType() == typeof(SML_Time))
            {
                SetTime((SML_Time)choiceObject);
            }
            else if (choiceObject.GetType() == typeof(SML_TimestampedValue))
            {
                SetTimestampedValue((SML_TimestampedValue)choiceObject);
            }
            else if (choiceObject.GetType() == typeof(SML_CosemValue))
            {
                SetCosemValue((SML_CosemValue)choiceObject);
            }
            else
            {
                // Nothing on this object has changed when this is thrown.
                throw new ArgumentException(string.Format("Type '{0}' not allowed", choiceObject.GetType().ToString()));
            }

            IsAnyValueSet = true;
        }

        protected override void CreateChoiceObject(byte tagValue)
        {
            // Casting a byte to the enum never fails, so tags 0 and 4 to 255 reach the default
            // branch. For example, tag 2 yields an empty SML_TimestampedValue, which decoding then
            // fills.
            switch ((ChoiceTypes)tagValue)
            {
                case ChoiceTypes.smlTime:
                    SetTime(new SML_Time());
                    break;
                case ChoiceTypes.smlTimestampedValue:
                    SetTimestampedValue(new SML_TimestampedValue());
                    break;
                case ChoiceTypes.smlCosemValue:
                    SetCosemValue(new SML_CosemValue());
                    break;
                default:
                    // The message uses the Tag value present at this point, together with this
                    // object's name.
                    throw new SMLDecodeException(string.Format(Resources.SMLDecodeException_UnexpectedChoice, this.Tag.Value, SMLObjectName));
            }
        }

        public override string ToString()
        {
            return formatString();
        }
    } // end class
} // end namespace
