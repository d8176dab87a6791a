/*
 * Implicit choice that stores the chosen object directly, with no tag, and relies on that object's
 * first encoded byte to identify it. Encode writes only the chosen object, writes 0x01 when the
 * choice is optional and has no object, and throws when it is mandatory and has no object. Decode
 * is not overridden here, so the SMLObject version, which throws, applies unless a derived class
 * supplies one.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    //
    // Rule: In CHOICE's the first byte of the encoded content begins with this values, they must be different.
    //
    public abstract class SMLImplicitChoice : SMLObject
    {
        /// <summary>
        /// The values 0, 4, 5 and 6 equal the high nibble of the octet-string, boolean, integer and
        /// unsigned type-length constants.
        /// </summary>
        public enum ChoiceTypes
        {
            OctetString = 0,
            SML_Boolean = 4,
            Integer = 5,
            Unsigned = 6,
            TLField = 8
        }

        public SMLObject ChoiceObject { get; protected set; } 

        public SMLImplicitChoice() { ChoiceObject = null; }
        public SMLImplicitChoice(bool isOptional)
        {
            IsOptional = isOptional;
            ChoiceObject = null;
        }
        public SMLImplicitChoice(SMLObject choiceObject, bool isOptional)
        {
            IsOptional = isOptional;
            ChoiceObject = choiceObject;
        }
        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            // Presence is decided by ChoiceObject being null, not by IsAnyValueSet.
            if (IsOptional && (ChoiceObject == null))
            {
                stream.WriteByte(ConstTLOptional);
                return stream;
            }
            if (ChoiceObject == null) throw new SMLEncodeException(SMLObjectName + " - no choice object given");
            ChoiceObject.Encode().WriteTo(stream);
            return stream;
        }

        protected string formatString()
        {
            // None of these constructors sets IsAnyValueSet, so a derived class must set it or the
            // choice prints as null.
            if (IsAnyValueSet)
            {
                return String.Format("{0}({1})", SMLObjectName, ChoiceObject.ToString());
            }
            else
            {
                return String.Format("{0}(null)", SMLObjectName);
            }
        }
    }
}
