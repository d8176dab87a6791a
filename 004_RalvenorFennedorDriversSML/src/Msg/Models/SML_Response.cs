/*
 * Abstract base for response messages; it adds nothing to the fixed-member sequence behaviour it
 * inherits.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public abstract class SML_Response : SMLSequence
    {
        protected SML_Response() : base() { }
    }
}
