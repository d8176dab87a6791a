/*
 * Menu actions for loading the default command list and opening or saving XML requests.
 */
namespace SMLTerminal17.Interfaces
{
    public interface IMainMenu
    {
        void LoadDefaultCommandList();
        void OpenXmlRequest();
        void SaveXmlRequest();
        void SaveXmlRequestAs();
    }
}
