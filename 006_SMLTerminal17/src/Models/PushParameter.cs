namespace SMLTerminal17.Models
{
    /// <summary>
    /// Represents the Push Parameter
    /// </summary>
    public class PushParameter
    {
        /// <summary>
        /// Parameter passed along with push handling.
        /// </summary>
        public object Parameter { get; set; }
    }
}
