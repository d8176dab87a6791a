namespace SMLTerminal17.Messages
{
    using SMLTerminal17.Models;

    /// <summary>
    /// Message class from AppModel to StatusBar
    /// </summary>
    public class AppStatusMessage
    {
        /// <summary>
        /// Kind of status
        /// </summary>
        public enum Kinds
        {
            Application, 

            Push,

            ContinousRead
        }

        /// <summary>
        /// Constructor  
        /// </summary>
        public AppStatusMessage()
        {
            // Status messages go to the application status unless the sender picks another kind.
            this.Kind = Kinds.Application;
        }

        /// <summary>
        /// Status Kind
        /// </summary>
        public Kinds Kind { get; set; }

        /// <summary>
        /// Application Status 
        /// </summary>
        public AppStatus.States Status { get; set; }

        /// <summary>
        /// Appilcation Active Status
        /// </summary>
        public AppStatus.ActiveStates ActiveStatus { get; set; }

        /// <summary>
        /// String message 
        /// </summary>
        public string Message { get; set; }
    }
}
