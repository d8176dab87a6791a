/*
 * Abstract base for request messages; it adds nothing to the fixed-member sequence behaviour it
 * inherits.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public abstract class SML_Request : SMLSequence
    {
        protected SML_Request() : base() { }
    }
}
