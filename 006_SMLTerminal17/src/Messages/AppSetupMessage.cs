namespace SMLTerminal17.Messages
{
    using SMLTerminal17.ViewModels;

    /// <summary>
    /// Messages for communication between Setup and other parts 
    /// </summary>
    public class AppSetupMessage
    {
        /// <summary>
        /// Event Enumerations 
        /// </summary>
        public enum SetupEvents
        {
            /// <summary>
            /// Each value names the setup area that changed; Parameter holds the new value when
            /// there is one.
            /// </summary>
            ComChannelChanged, 
            DevInterfaceChanged, 
            ProtocolChanged, 
            CommunicationChanged, 
            CommandChanged,
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AppSetupMessage()
        {
        }

        /// <summary>
        /// Specifies the menu item event
        /// </summary>
        public SetupEvents SetupEvent { get; set; }

        /// <summary>
        /// Parameter container 
        /// </summary>
        public object Parameter { get; set; }
    }
}
