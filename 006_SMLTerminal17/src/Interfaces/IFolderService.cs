using System.Collections.Generic;

namespace SMLTerminal17.Interfaces
{
    public interface IFolderService
    {
        /// <summary>
        /// Default application folder
        /// </summary>
        string MainAppFolder { get; }

        /// <summary>
        /// Default folder for common data
        /// </summary>
        string CommonAppFolder { get; }

        /// <summary>
        /// Default folder for command list files
        /// </summary>
        string CommandListFolderDefault { get; }
        /// <summary>
        /// The folder actually in use, which may differ from the default above.
        /// </summary>
        string CommandListFolder { get; }

        /// <summary>
        /// Default folder for xml request files
        /// </summary>
        string XmlRequestFolderDefault { get; }
        /// <summary>
        /// Active Xml request folder, possibly differing from XmlRequestFolderDefault.
        /// </summary>
        string XmlRequestFolder { get; }

        /// <summary>
        /// Default folder for command/response log files
        /// </summary>
        string LoggingFolderDefault { get; }
        /// <summary>
        /// Active logging folder, possibly differing from LoggingFolderDefault.
        /// </summary>
        string LoggingFolder { get; }

        /// <summary>
        /// Collection of error messages
        /// </summary>
        List<string> Errors { get; }

        /// <summary>
        /// Create default application folders
        /// </summary>
        bool CreateDefaultFolders();

        /// <summary>
        /// Create user folders
        /// </summary>
        bool CreateUserFolders();

        /// <summary>
        /// Create user folder for command list files
        /// </summary>
        /// <param name="clearErrors">Clear error collection</param>
        bool CreateUserCommandListFolder(bool clearErrors = true);

        /// <summary>
        /// Create user folder for xml request files
        /// </summary>
        /// <param name="clearErrors">Clear error collection</param>
        bool CreateUserXmlRequestFolder(bool clearErrors = true);

        /// <summary>
        /// Create user folder for command/response log files
        /// </summary>
        /// <param name="clearErrors">Clear error collection</param>
        bool CreateUserLoggingFolder(bool clearErrors = true);
    }
}
