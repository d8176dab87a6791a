namespace SMLTerminal17.Messages
{
    using Caliburn.Micro;

    using SMLTerminal17.Models;
    using SMLTerminal17.ViewModels;

    /// <summary>
    /// Menu Principal Refresh Message
    /// 
    /// Will be sent from anywhere in an MVVM Context to reflect 
    /// changes of commands via message. 
    /// 
    /// The message contains do collapse and the current states
    /// as bool values. 
    /// </summary>
    public class AppMenuRefreshMessage
    {
        /// <summary>
        /// Defines all possible message events 
        /// </summary>
        public enum RefreshEvents
        {
            /// <summary>
            /// The file menu must be changed
            /// </summary>
            FileMenu,

            /// <summary>
            /// The communcation menu must be changed
            /// </summary>
            CommunicationMenu,

            /// <summary>
            /// The view menu must be changed
            /// </summary>
            ViewMenu,

            /// <summary>
            /// The external xml request must be processed 
            /// </summary>
            ProcessXmlRequest
        }

        /// <summary>
        /// Returns the Event to be processed
        /// </summary>
        public RefreshEvents RefreshEvent { get; set; }

        /// <summary>
        /// File Command can execute states
        /// </summary>
        public bool[] CanExecutes { get; set; }

        /// <summary>
        /// Continuous read interval in milliseconds, kept as text.
        /// </summary>
        public string ContReadIntervalMS { get; set; }
    }
}
