namespace SMLTerminal17.Interfaces
{
    /// <summary>
    /// Marker for the root view model, which the bootstrapper shows at start-up.
    /// </summary>
    public interface IShell
    {
    }
}
