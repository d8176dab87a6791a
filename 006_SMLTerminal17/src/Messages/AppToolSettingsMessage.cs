namespace SMLTerminal17.Messages
{
    /// <summary>
    /// Communication betwen AppModel and Setup/AppModel
    /// </summary>
    public class AppToolSettingsMessage
    {
        /// <summary>
        /// Defines the different possible 
        /// app tool setting message types 
        /// </summary>
        public enum ToolSettingsChangedType
        {
            /// <summary>
            /// The Server Id has changed 
            /// </summary>
            ServerId, 
            
            /// <summary>
            /// The Client Id has changed
            /// </summary>
            ClientId, 

            /// <summary>
            /// Credential changes are reported with the same message type as the id changes.
            /// </summary>
            Username, 
            Password
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="kind">Message kind</param>
        /// <param name="newValue">The new value</param>
        public AppToolSettingsMessage(ToolSettingsChangedType kind, string newValue)
        {
            // NewValue is always a string, even for ids.
            this.Kind = kind; 
            this.NewValue = newValue;
        }

        /// <summary>
        /// The message kind 
        /// </summary>
        public ToolSettingsChangedType Kind { get; set; }

        /// <summary>
        /// The new Value 
        /// </summary>
        public string NewValue { get; set; }
    }
}
