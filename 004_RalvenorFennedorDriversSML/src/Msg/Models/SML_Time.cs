/*
 * Models the SML time choice, whose alternatives are a second index, an absolute timestamp, or a
 * local timestamp with offsets. Unlike the other choices, it keeps an explicit Tag. Each setter
 * replaces Tag with an Unsigned8 that holds the alternative's ChoiceTypes number, and then stores
 * the value. CreateChoiceObject receives that tag number instead of a type-length byte and builds
 * an empty object of the matching class. SetChoiceObject dispatches by runtime type to the same
 * setters, so a value set either way gets its tag and element name.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_Time : SMLChoiceTag8
    {
        #region Konstanten (public)

        public const string ConstSMLObjName = "SML_Time";

        #endregion

        #region public Methoden

        /// <summary>
        /// IsImplicit is not set here. Tag starts as an Unsigned8 with no number; only a setter
        /// gives it one.
        /// </summary>
        public SML_Time()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            Tag = new Unsigned8(Resources.XML_EN_valUnsigned8, "Tag", false);
        }


        internal SML_Time(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            Tag = new Unsigned8(Resources.XML_EN_valUnsigned8, "Tag", false);
        }

        /// <summary>
        /// Listed in the same order as ChoiceTypes, whose numbering starts at 1.
        /// </summary>
        private static string[] ChoiceXMLElemNames =
                                                        {
                                                            Resources.XML_EN_secIndex,
                                                            Resources.XML_EN_timestamp,
                                                            Resources.XML_EN_localTimestamp
                                                        };

        /// <summary>
        /// The numbers written into Tag: secIndex 1, timestamp 2, localTimestamp 3.
        /// CreateChoiceObject casts incoming tag values back to this enum, so these numbers must
        /// stay in step with the tags being decoded.
        /// </summary>
        public enum ChoiceTypes
        {
            secIndex = 1,
            timestamp,
            localTimestamp
        } ; 

        #region Konstruktoren

        public SML_Time(Unsigned32 secIndex)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetSecIndex(secIndex);
        }

        private void SetSecIndex(Unsigned32 secIndex)
        {
            // A new Tag object is created on every set, so the tag always matches the stored
            // alternative; for example, setting a second index writes 1.
            Tag = new Unsigned8((byte)ChoiceTypes.secIndex, Resources.XML_EN_valUnsigned8, "Tag", false);
            secIndex.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_secIndex, ConstChoiceVarName);
            ChoiceObject = secIndex;
            IsAnyValueSet = true;
        }

        public SML_Time(SML_Timestamp timestamp)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetTimestamp(timestamp);
        }

        private void SetTimestamp(SML_Timestamp timestamp)
        {
            Tag = new Unsigned8((byte)ChoiceTypes.timestamp, Resources.XML_EN_valUnsigned8, "Tag", false);
            timestamp.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_timestamp, ConstChoiceVarName);
            ChoiceObject = timestamp;
            IsAnyValueSet = true;
        }

        public SML_Time(SML_TimestampLocal localTimestamp)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetTimestampLocal(localTimestamp);
        }

        private void SetTimestampLocal(SML_TimestampLocal localTimestamp)
        {
            Tag = new Unsigned8((byte)ChoiceTypes.localTimestamp, Resources.XML_EN_valUnsigned8, "Tag", false);
            localTimestamp.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_localTimestamp, ConstChoiceVarName);
            ChoiceObject = localTimestamp;
            IsAnyValueSet = true;
        }

        #endregion

        #endregion

        #region public Methoden

        /// <summary>
        /// Überprüft das als Parameter übergebene Objekt auf Gültigkeit und setzt es dann als
        /// _ChoiceObject
        /// </summary>
        /// <param name="choiceObject">ChoiceObject, welches gesetzt werden soll</param>
        /// <exception cref="ArgumentException">bei ungültigen Objekttyp</exception>
        public override void SetChoiceObject(SMLObject choiceObject)
        {
            // Unlike the implicit choices, this dispatches to the typed setters, so Tag and the
            // element name are updated along with the value. Exact type matching rejects
            // subclasses of SML_Timestamp, and a null argument fails in GetType.
            if (choiceObject.GetType() == typeof(Unsigned32)) 
                SetSecIndex((Unsigned32) choiceObject);
            else if (choiceObject.GetType() == typeof(SML_Timestamp)) 
                SetTimestamp((SML_Timestamp) choiceObject);
            else if (choiceObject.GetType() == typeof(SML_TimestampLocal)) 
                SetTimestampLocal((SML_TimestampLocal) choiceObject);
            else throw new ArgumentException(String.Format("Type '{0}' not allowed", 
                                              choiceObject.GetType()));
        }

        #endregion

        #region abstract und protected Methoden

        /// <summary>
        /// überprüft die Datenstrukturtypen und legt bei Gültigkeit das entsprechende Objekt an
        /// </summary>
        /// <param name="tagValue">zu untersuchende Datenstrukturtype</param>
        protected override void CreateChoiceObject(byte tagValue)
        {
            // Any byte can be cast to the enum, so 0 and 4 to 255 fall through to the default
            // case. Example: tag 2 creates an empty SML_Timestamp and sets Tag to 2.
            switch ((ChoiceTypes)tagValue)
            {
                case ChoiceTypes.secIndex :
                    SetSecIndex(new Unsigned32());
                    break; 
                case ChoiceTypes.timestamp :
                    SetTimestamp(new SML_Timestamp());
                    break ;
                case ChoiceTypes.localTimestamp :
                    SetTimestampLocal(new SML_TimestampLocal());
                    break ;
                default:
                    // The message reports Tag.Value, the Tag held at this point, not the tagValue
                    // argument.
                    throw new SMLDecodeException(String.Format(Resources.SMLDecodeException_UnexpectedChoice,
                                                                Tag.Value, SMLObjectName));
            }
        }
        #endregion

        #region Methoden, die von object geerbt wurden

        public override string ToString()
        {
            return formatString();
        }
        #endregion
    }
}
