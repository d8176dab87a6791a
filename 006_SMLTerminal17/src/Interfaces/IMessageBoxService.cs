/*
 * Abstracts message boxes. The question box returns a nullable bool, so callers must handle null
 * as well as true and false.
 */
namespace SMLTerminal17.Interfaces
{
    public interface IMessageBoxService
    {
        void ShowInformationBox(string msg, string caption);
        bool? ShowQuestionBox(string msg, string caption);
        void ShowErrorBox(string msg, string caption);
    }
}
