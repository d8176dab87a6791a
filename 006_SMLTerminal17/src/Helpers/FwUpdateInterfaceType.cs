/*
 * Selects the link used for firmware updates: optical head or RS485.
 */
namespace SMLTerminal17.Helpers
{
    public enum FwUpdateInterfaceType
    {
        OpticalHead = 0,
        RS485Intf
    }
}
