/*
 * Contract for shared application status: current state and message, readiness for processing, and
 * separate activity states for push and continuous read.
 */
namespace SMLTerminal17.Interfaces
{
    public interface IAppStatus
    {
        AppStatus.States CurrentState { get; }
        string CurrentMessage { get; }
        bool IsAppReadyForProcessing { get; }

        void UpdateStatus(AppStatus.States state, string message);
        void UpdatePushStatus(AppStatus.ActiveStates state);
        void UpdateContinuousReadStatus(AppStatus.ActiveStates state);
    }
}
