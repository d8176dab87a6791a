/*
 * Base for choice members. It marks the object as a choice and exposes the chosen object together
 * with lists of allowed types and XML element names, which derived classes fill in. Derived
 * classes implement SetChoiceObject to install a chosen member.
 */
using System;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    //
    // FixedChoice, defines the types of the Choice Element(s)
    // Explicit Choice: TLField(Tag/ChoiceElement#Value)
    // Implicit Choice: @TLField#Value@

    public abstract class SMLChoice : SMLObject
    {
        public const string ConstChoiceVarName = "ChoiceObject";
        /// <summary>
        /// List type 0x70 with length nibble 2: the two elements are the tag and the chosen value.
        /// </summary>
        public const byte ConstTLField = 0x72;

        public SMLChoice() : base() { IsChoice = true; }

        public SMLObject ChoiceObject { get; protected set; }
        public string[] XMLChoiceElementNames { get; protected set; }
        public Type[] ChoiceTypeList { get; protected set; }
        public bool IsImplicit { get; protected set; }

        public abstract void SetChoiceObject(SMLObject choiceObject);
    }
}
