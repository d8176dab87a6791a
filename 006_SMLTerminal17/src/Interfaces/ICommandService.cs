/*
 * Contract for running COSEM read, write and action commands against a device. Four events carry
 * command data, XML data, result data and received push data to subscribers. It also covers
 * firmware upgrade from a file over a chosen interface, push-message reception, raw XML requests,
 * and a continuous read loop that is started and stopped explicitly.
 */
using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;

using SMLTerminal17.Models;
using SMLTerminal17.Helpers;

using System.Threading.Tasks;

namespace SMLTerminal17.Interfaces
{
    public interface ICommandService
    {
        event System.EventHandler<CommandServiceEventArgs> CommandCosemDataEvent;
        event System.EventHandler<CommandServiceEventArgs> CommandXmlDataEvent;
        event System.EventHandler<CommandServiceEventArgs> CommandResDataEvent;
        event System.EventHandler<CommandServiceEventArgs> PushDataReceivedEvent;

        void CommandRead(CosemCommand[] commandList);
        /// <summary>
        /// The Async methods return void, so callers get no Task to await. Only the firmware update
        /// returns a Task.
        /// </summary>
        void CommandReadAsync(CosemCommand[] commandList);
        void CommandWriteAsync(CosemCommand[] commandList);
        void CommandActionAsync(CosemCommand[] commandList, bool oldVersion);
        Task CommandUpdateFirmware(string upgradeFileFullPath, FwUpdateInterfaceType interfaceType);
        void StartPushMessageReceiving(PushParameter parameter);
        void StopPushMessageReceiving();
        void SendXmlRequest(string xmlRequestText);

        bool IsContinuousRead { get; }
        void ContinuousReadTaskStart(CosemCommand[] commandList);
        void ContinuousReadTaskStop();
    }
}
