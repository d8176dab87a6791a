/*
 * Lists the application lifecycle states, with Initializing fixed at zero.
 */
namespace SMLTerminal17
{
    public enum AppStates
    {
        Initializing = 0,
        Ready,
        Processing,
        Error
    }
}
