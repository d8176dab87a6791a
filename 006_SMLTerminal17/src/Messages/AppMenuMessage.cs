namespace SMLTerminal17.Messages
{
    /// <summary>
    /// Messages for communication between menu and other parts 
    /// </summary>
    public class AppMenuMessage
    {
        /// <summary>
        /// Event Enumerations 
        /// </summary>
        public enum MenuEvents
        {
            /// <summary>
            /// Default when no menu event was chosen.
            /// </summary>
            None, 

            CloseApp, 

            LoadCommandFile, 

            CommCommandRead, 
            CommCommandWrite, 
            CommCommandAction, 
            /// <summary>
            /// The Grp events act on a group of commands rather than a single one.
            /// </summary>
            CommCommandReadGrp, 
            CommCommandWriteGrp, 
            CommCommandActionGrp, 
            /// <summary>
            /// Continuous reading has separate start and stop events.
            /// </summary>
            CommCommandContReadStart, 
            CommCommandContReadStop, 
            CommCommandXmlExec, 

            ToolbarVisibillity, 

            /// <summary>
            /// Sent before OpenXmlRequestFile, followed by the open itself.
            /// </summary>
            PreOpenXmlRequestFile,
            OpenXmlRequestFile, 
            SaveXmlRequestFile,
            SaveXmlRequestFileAs
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AppMenuMessage()
        {
        }

        /// <summary>
        /// Specifies the menu item event
        /// </summary>
        public MenuEvents MenuEvent { get; set; }

        /// <summary>
        /// Parameter container 
        /// </summary>
        public object Parameter { get; set; }
    }
}
