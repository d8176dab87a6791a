/*
 * Abstracts folder and file pick dialogs. Each method takes a start directory and a title and
 * returns a path string.
 */
namespace SMLTerminal17.Interfaces
{
    public interface IFileDialogService
    {
        string GetFolderName(string startPath, string title);
        string GetCommonFolderName(string startPath, string title);
        string OpenFile(string initDirectory, string extension, string title);
        string SaveFile(string initDirectory, string extension, string title);
    }
}
