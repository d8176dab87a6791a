/*
 * Base for unsigned integer members. It stores the value as a UInt64 and prints it through the hex
 * width the derived class chooses, or prints "(Optional)" when unset.
 */
using System;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public abstract class SMLUnsignedBase : SMLObject
    {
        protected UInt64 _UIntValue;

        protected abstract string ValueHex(UInt64 value);

        public override string ToString()
        {
            if (!IsAnyValueSet) return ConstOptional;
            return string.Format("{0}({1})", SMLObjectName, ValueHex(_UIntValue));
        }
    }
}
