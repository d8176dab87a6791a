/*
 * Sets the WPF default language to the current culture, validates the application license and
 * tracks the application state. AppLicense asks the .NET LicenseManager to validate the class
 * through its declared license provider. It accepts a trial license only while its remaining value
 * is not negative. AppStatus is a MEF export built from an event aggregator and a tracer. Each
 * status update stores the new state, writes a trace entry where needed and publishes an
 * AppStatusMessage on the UI thread, so views can follow the state.
 */
namespace SMLTerminal17
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Linq;
    using Caliburn.Micro;
	using Ralvenor.Fennedor.Libraries.Providers.License;


    public partial class App : Application
    {
        /// <summary>
        /// Runs once before any App instance exists. Overriding the default LanguageProperty
        /// metadata makes every element use the current culture for formatting in bindings, instead
        /// of the WPF default of en-US.
        /// </summary>
        static App()
        {
            FrameworkElement.LanguageProperty.OverrideMetadata(
                        typeof(FrameworkElement),
                        new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
	}

	/// <summary>
	/// LicenseManager.Validate reads the LicenseProvider attribute to pick the provider. The Export
	/// attribute lets the bootstrapper resolve this class through IoC in OnStartup.
	/// </summary>
	[Guid( "61295DCF-EFB6-47E3-84A4-B0A3FEFA0EDA" )]
	[LicenseProvider( typeof( RalvenorLicenseProvider ) )]
	[Export( typeof( AppLicense ) )]
	public class AppLicense
	{
		public RalvenorLicenseRunTime License {
			get;
			private set;
		}
		public bool CheckLicense()
		{
			// The cast assumes the provider returns its own runtime license type. Validate throws
			// a LicenseException when the provider grants no license, so the null check below
			// covers only a provider that returns null.
			License = (RalvenorLicenseRunTime)LicenseManager.Validate( typeof( AppLicense ) , this );
			if( License == null ) return false;

			if( License.LicenseValue.LicType == RalvenorLicenseProvider.LicenseTypes.TRIAL )
			{
				string		message = string.Format( "This is a fully featured trial version.\nNo features have been disabled. The only limitation is that the application will expire after {0} days.\nAfter this time you have to purchase a valid license from Example Vendor Ltd." , License.LicenseValue.ExpirationValue );

				// A trial passes while RemainingValue is zero or more, so 0 still passes and -1
				// fails. Non-trial licenses reach the final return true without any expiry check.
				if( License.LicenseValue.RemainingValue >= 0 ) return true;
				return false;
			}
			return true;
		}
	}

	[Export(typeof(SMLTerminal17.Interfaces.IAppStatus))]
	public class AppStatus : SMLTerminal17.Interfaces.IAppStatus
	{
		public enum States : int { Initializing , Ready , Processing , Error }
		public enum ActiveStates : int { Idle , Running }
		private Caliburn.Micro.IEventAggregator		_EventAggregator = null;
		private Ralvenor.Fennedor.Drivers.Trace.Interfaces.IIOTracer	_Tracer = null;

		[ImportingConstructor]
		public AppStatus(Caliburn.Micro.IEventAggregator eventAggregator , Ralvenor.Fennedor.Drivers.Trace.Interfaces.IIOTracer tracer)
		{
			_EventAggregator = eventAggregator;
			_Tracer = tracer;
		}



		public AppStatus.States CurrentState { get; private set; }
		public string CurrentMessage { get; private set; }

		public AppStatus.ActiveStates CurrentPushState { get; private set; }
		public AppStatus.ActiveStates CurrentContState { get; private set; }

		/// <summary>
		/// Both Ready and Error allow new processing, so an earlier failure does not block the next
		/// operation. Initializing and Processing do not allow it.
		/// </summary>
		public bool IsAppReadyForProcessing
		{
			get
			{
				if( CurrentState == AppStatus.States.Error ) return true;
				if( CurrentState == AppStatus.States.Ready ) return true;
				return false;
			}
		}


		/// <summary>
		/// The state and message are stored before tracing and publishing, so a subscriber reading
		/// CurrentState sees the new value. Only the Error state traces under the Errors
		/// definition. Kind Application separates these messages from push and continuous-read
		/// updates.
		/// </summary>
		public void UpdateStatus( AppStatus.States state , string message)
		{
			CurrentState = state;
			CurrentMessage = message;

			if( state == AppStatus.States.Error )
				_Tracer.Trace( _Tracer.CreateMessage( "SMLTerminal" , message , Ralvenor.Fennedor.Drivers.Trace.IOTraceData.Directions.None ) , Ralvenor.Fennedor.Drivers.Trace.IOTraceDataDefinition.Errors );
			else
				_Tracer.Trace( _Tracer.CreateMessage( "SMLTerminal" , message , Ralvenor.Fennedor.Drivers.Trace.IOTraceData.Directions.None ) );

			_EventAggregator.PublishOnUIThread( new Messages.AppStatusMessage() { Kind = Messages.AppStatusMessage.Kinds.Application , Status = state , Message = message } );
		}


		/// <summary>
		/// Push and continuous-read states are kept apart from CurrentState. They are published
		/// with an empty message and their own Kind, and they write no trace entry.
		/// </summary>
		public void UpdatePushStatus(AppStatus.ActiveStates pushState)
		{
			CurrentPushState = pushState;
			_EventAggregator.PublishOnUIThread(new Messages.AppStatusMessage() { Kind = Messages.AppStatusMessage.Kinds.Push , ActiveStatus = pushState , Message = "" });
		}
		public void UpdateContinuousReadStatus(AppStatus.ActiveStates continuousState)
		{
			CurrentContState = continuousState;
			_EventAggregator.PublishOnUIThread(new Messages.AppStatusMessage() { Kind = Messages.AppStatusMessage.Kinds.ContinousRead , ActiveStatus = continuousState , Message = ""});
		}
	}
}
