/*
 * Holds the texts for the status bar. After subscribing to the event aggregator, it routes each
 * AppStatusMessage by its Kind to one of three lookups, which turn a state into a resource string.
 * The result is stored in a notifying property for binding. The starting texts show idle push and
 * continuous states, the initializing application state, and a license notice only when
 * LicenseChecker reports no license.
 */
using Caliburn.Micro;
using SMLTerminal17.Interfaces;
using SMLTerminal17.Messages;
using SMLTerminal17.Properties;
using System.ComponentModel.Composition;

namespace SMLTerminal17.ViewModels
{
    [Export(typeof(MainStatusViewModel))]
    public class MainStatusViewModel : PropertyChangedBase, IHandle<AppStatusMessage>
    {
        private IEventAggregator _EventAggregator;

        private string _StateString;
        private string _Message;
        private string _PushState;
        private string _ContinuousState;

        private string _LicenseMissingMessage;

        [ImportingConstructor]
        public MainStatusViewModel(IEventAggregator eventAggregator)
        {
            _EventAggregator = eventAggregator;

            // Subscribing is what lets Handle receive status messages. Without it, the initial
            // texts below would never change.
            _EventAggregator.Subscribe(this);

            PushState = GetPushStatusString(AppStatus.ActiveStates.Idle);

            StateString = GetStatusString(AppStatus.States.Initializing);

            ContinuousState = GetContStatusString(AppStatus.ActiveStates.Idle);

            // Computed once, at construction; nothing in this class recomputes it later. An empty
            // string leaves the bound notice blank.
            LicenseMissingMessage = (Helpers.LicenseChecker.Instance.IsLicensed == true) ? string.Empty : Resources.MainStatusView_AppNotLicensed;
        }

        /// <summary>
        /// An Application message updates both the state text and the free-form message. Push and
        /// ContinousRead messages update only their own text, from ActiveStatus. Any other kind is
        /// ignored.
        /// </summary>
        public void Handle(AppStatusMessage message)
        {
            if (message.Kind == AppStatusMessage.Kinds.Application)
            {
                StateString = GetStatusString(message.Status);
                Message = message.Message;
            }
            else if (message.Kind == AppStatusMessage.Kinds.Push)
            {
                PushState = GetPushStatusString(message.ActiveStatus);
            }
            else if (message.Kind == AppStatusMessage.Kinds.ContinousRead)
            {
                ContinuousState = GetContStatusString(message.ActiveStatus);
            }
        }

        /// <summary>
        /// Each lookup returns "???" for a state without a case, so an unlisted value shows up as
        /// visible text instead of throwing.
        /// </summary>
        private string GetPushStatusString(AppStatus.ActiveStates state)
        {
            switch (state)
            {
                case AppStatus.ActiveStates.Idle:
                    return Resources.AppStatusMessage_PushStates_Idle;
                case AppStatus.ActiveStates.Running:
                    return Resources.AppStatusMessage_PushStates_Running;
                default:
                    return "???";
            }
        }

        private string GetContStatusString(AppStatus.ActiveStates state)
        {
            switch (state)
            {
                case AppStatus.ActiveStates.Idle:
                    return Resources.AppStatusMessage_ContinuousStates_Idle;
                case AppStatus.ActiveStates.Running:
                    return Resources.AppStatusMessage_ContinuousStates_Running;
                default:
                    return "???";
            }
        }

        private string GetStatusString(AppStatus.States state)
        {
            switch (state)
            {
                case AppStatus.States.Ready:
                    return Resources.AppStatusMessage_AppStates_Ready;
                case AppStatus.States.Initializing:
                    return Resources.AppStatusMessage_AppStates_Initializing;
                case AppStatus.States.Processing:
                    return Resources.AppStatusMessage_AppStates_Processing;
                case AppStatus.States.Error:
                    return Resources.AppStatusMessage_AppStates_Error;
                default:
                    return "???";
            }
        }

        /// <summary>
        /// Each setter notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public string StateString
        {
            get { return _StateString; }
            set { _StateString = value; NotifyOfPropertyChange(() => StateString); }
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; NotifyOfPropertyChange(() => Message); }
        }

        public string PushState
        {
            get { return _PushState; }
            set { _PushState = value; NotifyOfPropertyChange(() => PushState); }
        }

        public string ContinuousState
        {
            get { return _ContinuousState; }
            set { _ContinuousState = value; NotifyOfPropertyChange(() => ContinuousState); }
        }

        public string LicenseMissingMessage
        {
            get { return _LicenseMissingMessage; }
            set { _LicenseMissingMessage = value; NotifyOfPropertyChange(() => LicenseMissingMessage); }
        }
    }
}
