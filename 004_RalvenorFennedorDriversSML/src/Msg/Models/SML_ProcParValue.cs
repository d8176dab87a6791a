/*
 * SML_ProcParValue is a tagged choice that holds exactly one of five SML element kinds: value,
 * period entry, tupel entry, time or list entry. A one-byte Tag records which kind is held, and
 * ChoiceObject holds the element itself. Every constructor first sets the meta name and the list
 * of allowed XML choice names. The typed constructors then call the matching setter, and each
 * setter rewrites Tag, renames the element's metadata, stores it and sets IsAnyValueSet.
 * SetChoiceObject picks the setter by the object's runtime type, while CreateChoiceObject picks it
 * by a tag byte and builds a fresh, empty element of that kind.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Used to create SML_ProcParValus Objects.
    ///     These objects are used as values in parameter tree leaves, mainly set in configuration procedures.
    /// </summary>
    public sealed class SML_ProcParValue : SMLChoiceTag8
    {
        /// <summary>
        ///     Meta constant of all choice elements
        /// </summary>
        public static string[] ChoiceXMLElemNames = new string[]
        {
            Resources.XML_EN_smlValue,
            Resources.XML_EN_smlPeriodEntry,
            Resources.XML_EN_smlTupelEntry,
            Resources.XML_EN_smlTime,
            Resources.XML_EN_smlListEntry
        };

        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_ProcParValue";

        /// <summary>
        ///     Meta Object Name of SML_ProcParValus
        /// </summary>
        public SML_ProcParValue() : base()
        {
            SetMetaObjName(ConstSMLObjName);
            // This assigns a reference to the one static array, so all instances share the same
            // array, and changing its contents would affect every SML_ProcParValue.
            XMLChoiceElementNames = ChoiceXMLElemNames;
            // Here the tag is created without a choice code, and ChoiceObject and IsAnyValueSet
            // are left untouched. The object stays empty until SetChoiceObject, SetSmlListEntry or
            // CreateChoiceObject installs an element.
            Tag = new Unsigned8(Resources.XML_EN_valUnsigned8, "Tag", false);
        }

        /// <summary>
        /// This constructor sets the XML element name, the variable name and the optional flag in
        /// addition to the object name, so the instance can be placed as a named member inside a
        /// parent sequence.
        /// </summary>
        internal SML_ProcParValue(string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            Tag = new Unsigned8(Resources.XML_EN_valUnsigned8, "Tag", false);
        }

        /// <summary>
        ///     SML_ProcParValus
        /// </summary>
        /// <param name="smlValue">
        ///     <see cref="SML_Value" />
        /// </param>
        public SML_ProcParValue(SML_Value smlValue) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetSmlValue(smlValue);
        }

        private void SetSmlValue(SML_Value smlValue)
        {
            // The Tag object is replaced, not changed in place, and it carries the enum code as
            // its value. For example, smlValue stores tag byte 1 and smlListEntry stores tag byte
            // 5.
            Tag = new Unsigned8((byte)ChoiceTypes.smlValue, Resources.XML_EN_valUnsigned8, "Tag", false);
            // The child is renamed to the choice's own XML element name and the shared choice
            // variable name, whatever names it was built with.
            smlValue.SetMetaData(Resources.XML_EN_smlValue, ConstChoiceVarName);
            ChoiceObject = smlValue;
            IsAnyValueSet = true;
        }

        /// <summary>
        ///     SML_ProcParValus
        /// </summary>
        /// <param name="smlPeriodEntry">
        ///     <see cref="SML_PeriodEntry" />
        /// </param>
        public SML_ProcParValue(SML_PeriodEntry smlPeriodEntry) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetSmlPeriodEntry(smlPeriodEntry);
        }

        private void SetSmlPeriodEntry(SML_PeriodEntry smlPeriodEntry)
        {
            Tag = new Unsigned8((byte)ChoiceTypes.smlPeriodEntry, Resources.XML_EN_valUnsigned8, "Tag", false);
            smlPeriodEntry.SetMetaData(Resources.XML_EN_smlPeriodEntry, ConstChoiceVarName);
            ChoiceObject = smlPeriodEntry;
            IsAnyValueSet = true;
        }

        /// <summary>
        ///     SML_ProcParValus
        /// </summary>
        /// <param name="smlTupelEntry">
        ///     <see cref="SML_TupelEntry" />
        /// </param>
        public SML_ProcParValue(SML_TupelEntry smlTupelEntry) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetSmlTupelEntry(smlTupelEntry);
        }

        private void SetSmlTupelEntry(SML_TupelEntry smlTupelEntry)
        {
            Tag = new Unsigned8((byte)ChoiceTypes.smlTupelEntry, Resources.XML_EN_valUnsigned8, "Tag", false);
            smlTupelEntry.SetMetaData(Resources.XML_EN_smlTupelEntry, ConstChoiceVarName);
            ChoiceObject = smlTupelEntry;
            IsAnyValueSet = true;
        }

        /// <summary>
        ///     SML_ProcParValus
        /// </summary>
        /// <param name="smlTime">
        ///     <see cref="SML_Time" />
        /// </param>
        public SML_ProcParValue(SML_Time smlTime) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetSmlTime(smlTime);
        }

        private void SetSmlTime(SML_Time smlTime)
        {
            Tag = new Unsigned8((byte)ChoiceTypes.smlTime, Resources.XML_EN_valUnsigned8, "Tag", false);
            smlTime.SetMetaData(Resources.XML_EN_smlTime, ConstChoiceVarName);
            ChoiceObject = smlTime;
            IsAnyValueSet = true;
        }

        /// <summary>
        ///     SML_ProcParValus
        /// </summary>
        /// <param name="smlListEntry">
        ///     <see cref="SML_ListEntry" />
        /// </param>
        public SML_ProcParValue(SML_ListEntry smlListEntry)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetSmlListEntry(smlListEntry);
        }

        /// <summary>
        ///     Set/Overwrite List entry.
        /// </summary>
        public void SetSmlListEntry(SML_ListEntry smlListEntry)
        {
            // Unlike the other four setters, this one is public, so a list entry can be put in
            // after construction. Like the others, it overwrites both the previous choice object
            // and the tag.
            Tag = new Unsigned8((byte)ChoiceTypes.smlListEntry, Resources.XML_EN_valUnsigned8, "Tag", false);
            smlListEntry.SetMetaData(Resources.XML_EN_smlListEntry, ConstChoiceVarName);
            ChoiceObject = smlListEntry;
            IsAnyValueSet = true;
        }

        /// <summary>
        ///     Set/Overwrite Choice object.
        /// </summary>
        /// <param name="choiceObject"></param>
        public override void SetChoiceObject(SMLObject choiceObject)
        {
            // The check compares the exact runtime type, so a subclass of any listed type matches
            // no branch and ends at the ArgumentException. A null argument throws at GetType
            // before any state changes.
            if (choiceObject.GetType() == typeof(SML_Value))
            {
                SetSmlValue((SML_Value) choiceObject);
                return;
            }

            if (choiceObject.GetType() == typeof(SML_PeriodEntry))
            {
                SetSmlPeriodEntry((SML_PeriodEntry) choiceObject);
                return;
            }

            if (choiceObject.GetType() == typeof(SML_TupelEntry))
            {
                SetSmlTupelEntry((SML_TupelEntry) choiceObject);
                return;
            }

            if (choiceObject.GetType() == typeof(SML_Time))
            {
                SetSmlTime((SML_Time) choiceObject);
                return;
            }

            if (choiceObject.GetType() == typeof(SML_ListEntry))
            {
                SetSmlListEntry((SML_ListEntry) choiceObject);
                return;
            }

            // Only the five listed types are accepted. For any other type, Tag and ChoiceObject
            // keep their previous values.
            throw new ArgumentException("Invalid object type given");
        }

        /// <summary>
        ///     The used enum of this warpper.
        /// </summary>
        public enum ChoiceTypes
        {
            /// <summary>
            ///     <see cref="SML_Value" />
            /// </summary>
            smlValue = 0x01,

            /// <summary>
            ///     <see cref="SML_PeriodEntry" />
            /// </summary>
            smlPeriodEntry = 0x02,

            /// <summary>
            ///     <see cref="SML_TupelEntry" />
            /// </summary>
            smlTupelEntry = 0x03,

            /// <summary>
            ///     <see cref="SML_Time" />
            /// </summary>
            smlTime = 0x04,

            /// <summary>
            ///     <see cref="SML_ListEntry" />
            /// </summary>
            smlListEntry = 0x05
        }

        /// <summary>
        ///     Create the choice
        /// </summary>
        /// <param name="tagValue"></param>
        protected override void CreateChoiceObject(byte tagValue)
        {
            // Casting a byte to the enum never fails, so any code outside 1 to 5, such as 0 or 6,
            // goes to the default branch. Each valid code builds an empty element and passes it
            // through the same setter used for construction, so the tag is written again with that
            // same code.
            switch ((ChoiceTypes) tagValue)
            {
                case ChoiceTypes.smlValue:
                    SetSmlValue(new SML_Value());
                    break;
                case ChoiceTypes.smlPeriodEntry:
                    SetSmlPeriodEntry(new SML_PeriodEntry());
                    break;
                case ChoiceTypes.smlTupelEntry:
                    SetSmlTupelEntry(new SML_TupelEntry());
                    break;
                case ChoiceTypes.smlTime:
                    SetSmlTime(new SML_Time());
                    break;
                case ChoiceTypes.smlListEntry:
                    SetSmlListEntry(new SML_ListEntry());
                    break;
                default:
                    // An unknown code is reported as a decode failure, not an ArgumentException.
                    // The message is built from the current Tag.Value and SMLObjectName.
                    throw new SMLDecodeException(string.Format(
                        Resources.SMLDecodeException_UnexpectedChoice,
                        Tag.Value, SMLObjectName));
            }
        }

        /// <summary>
        ///     Overwrite of the ToString methode.
        /// </summary>
        /// <returns>Formated string.</returns>
        public override string ToString()
        {
            return formatString();
        }
    }
}
