/*
 * Sets up Caliburn.Micro to resolve services through a MEF CompositionContainer built from the
 * executing assembly and the listed driver assemblies. IoC lookups map to MEF contract names.
 * Configure adds shared window-manager, event-aggregator and folder-service instances. It also
 * extends the action-message parser with KeyPressed and Gesture triggers. On startup the steps run
 * in order: check the license, migrate old settings, create folders, set up the tracer, and only
 * then show the shell view. Unhandled dispatcher exceptions end in a message box listing the whole
 * inner-exception chain.
 */
namespace SMLTerminal17
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.ComponentModel.Composition;
	using System.ComponentModel.Composition.Hosting;
	using System.ComponentModel.Composition.Primitives;
	using System.Reflection;
	using System.Windows.Interactivity;
	using Caliburn.Micro;
	using SMLTerminal17.Interfaces;
	using SMLTerminal17.Helpers;
	using SMLTerminal17.Properties;
	using Ralvenor.Fennedor.Drivers.Trace;
	using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
	using System.Windows.Controls.Primitives;
	using SMLTerminal17.Models;
	using SMLTerminal17.Services;
	
	public class AppBootstrapper : BootstrapperBase
	{
		private CompositionContainer container;

		/// <summary>
		/// Passing true hooks the bootstrapper to the running WPF Application's events. Initialize
		/// starts the runtime, which calls SelectAssemblies and then Configure.
		/// </summary>
		public AppBootstrapper() : base(true)
		{
			Initialize();
		}

		protected override void Configure()
		{
			// AssemblySource.Instance holds the assemblies returned by SelectAssemblies, so the
			// exports in each of those DLLs join the catalog.
			container = new CompositionContainer(
				new AggregateCatalog(AssemblySource.Instance.Select(x => new AssemblyCatalog(x))));

			var batch = new CompositionBatch();

			// Adding these instances as explicit exports gives every import of these interfaces
			// the same object. The container exports itself too, so parts can import it.
			batch.AddExportedValue<IWindowManager>(new WindowManager());
			batch.AddExportedValue<IEventAggregator>(new EventAggregator());
			batch.AddExportedValue<IFolderService>(new FolderService());
			batch.AddExportedValue(container);

			container.Compose(batch);

			// The previous trigger factory is kept so that trigger texts of any other form fall
			// back to the standard Caliburn.Micro parsing.
			var baseTriggerCreator = Caliburn.Micro.Parser.CreateTrigger;
			Caliburn.Micro.Parser.CreateTrigger = (target, triggerText) =>
			{
				if (triggerText == null)
					return  Caliburn.Micro.ConventionManager.GetElementConvention(target.GetType()).CreateTrigger();

				// Brackets are removed and the text is split on white space, so "[KeyPressed
				// Enter]" gives "KeyPressed" and "Enter". A null separator array means split on
				// white-space characters.
				string[] triggerWords = triggerText.Replace("[", string.Empty).Replace("]", string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (triggerWords[0] == "KeyPressed")
				{
					// Key names match case-insensitively, so "enter" and "Enter" both give
					// Key.Enter. An unknown name throws from Enum.Parse.
					Key key = (Key)Enum.Parse(typeof(Key), triggerWords[1], true);
					return new Caliburn.Micro.KeyBinding.Input.KeyTrigger() { Key = key };
				}
				else  if (triggerWords[0] == "Gesture")
				{
					Caliburn.Micro.KeyBinding.Input.MultiKeyGesture gesture = (Caliburn.Micro.KeyBinding.Input.MultiKeyGesture)new Caliburn.Micro.KeyBinding.Input.MultiKeyGestureConverter().ConvertFrom(triggerWords[1]);
					// Only the first key of the first key sequence is used, together with that
					// sequence's modifiers. Any later keys of a multi-step gesture are not part of
					// the trigger.
					return new Caliburn.Micro.KeyBinding.Input.KeyTrigger() { Modifiers = gesture.KeySequences[0].Modifiers, Key = gesture.KeySequences[0].Keys[0] };
				}
				else
					return baseTriggerCreator(target, triggerText);
			};
		}

		protected override object GetInstance(Type serviceType, string key)
		{
			// Without a key, the contract is the MEF contract name of the type, which matches the
			// names produced by Export(typeof(...)) attributes.
			string contract = string.IsNullOrEmpty(key) ?
				AttributedModelServices.GetContractName(serviceType) : key;
			var exports = container.GetExportedValues<object>(contract);

			if (exports.Any())
			{
				// With several exports for one contract the first is returned. With none, an
				// exception names the contract.
				return exports.First();
			}

			throw new Exception(string.Format("Could not locate any instances of contract {0}.", contract));
		}
		protected override IEnumerable<object> GetAllInstances(Type serviceType)
		{
			return container.GetExportedValues<object>(AttributedModelServices.GetContractName(serviceType));
		}

		protected override void BuildUp(object instance)
		{
			AttributedModelServices.SatisfyImportsOnce(container, instance);
		}
        protected override void OnStartup(object sender , StartupEventArgs e)
        {
			// The license check runs before settings, folders or the tracer are touched.
			LicenseChecker.Instance.CheckLicenseEx((AppLicense)IoC.GetInstance(typeof(AppLicense), null));

			// Settings clean up of older versions ...
			if (Settings.Default.ComChannel == "Serial")
				Settings.Default.ComChannel = "COMPort";
			// Upgrade copies setting values from the previous version. Clearing and saving the
			// flag keeps the upgrade from running again on later starts.
			if( Settings.Default.UpgradeRequired ) 
			{
				Settings.Default.Upgrade();
				Settings.Default.UpgradeRequired = false;
				Settings.Default.Save();
			}
			IFolderService folderService = (IFolderService)IoC.GetInstance(typeof(SMLTerminal17.Interfaces.IFolderService), null);
			// The default folders are required. On failure, startup stops with the first recorded
			// error text.
			if (!folderService.CreateDefaultFolders())
			{
				throw new System.ApplicationException("Application folder creation error!\n" + folderService.Errors[0]);
			}

			folderService.CreateUserFolders();
			IIOTracer tracer = (IIOTracer)IoC.GetInstance(typeof(Ralvenor.Fennedor.Drivers.Trace.Interfaces.IIOTracer), null);
			// The tracer gets its logging folder and levels before the first trace and before the
			// shell view is shown.
			tracer.Setup(folderService.LoggingFolder, Settings.Default.AppLogFileName, Settings.Default.AppLogLevel, Settings.Default.AppLogLevelFile);
			tracer.Trace(tracer.CreateMessage("SMLTerminal", "Start application", IOTraceData.Directions.None), 1);
			DisplayRootViewFor<IShell>();
		}
		protected override IEnumerable<Assembly> SelectAssemblies()
        {
			// Assemblies are loaded by display name. A missing or mismatched DLL throws from
			// Assembly.Load during Initialize, before any window opens.
			return new System.Reflection.Assembly[] {  System.Reflection.Assembly.GetExecutingAssembly() , 
														System.Reflection.Assembly.Load( "DriverTrace, Version = 1.0.0.0, Culture = neutral, PublicKeyToken = null" ) ,
														System.Reflection.Assembly.Load( "DriverSML, Version = 2.0.0.0, Culture = neutral, PublicKeyToken = null" ) ,
														System.Reflection.Assembly.Load( "DriverFTDI, Version = 1.0.0.0, Culture = neutral, PublicKeyToken = null" ) ,
														System.Reflection.Assembly.Load( "DriverDLT645, Version = 1.0.0.0, Culture = neutral, PublicKeyToken = null" ) ,
														System.Reflection.Assembly.Load( "RalvenorProvider, Version = 1.0.0.0, Culture = neutral, PublicKeyToken = null" ) ,
			};
		}

		protected override void OnUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			base.OnUnhandledException(sender, e);
			// The message box is marshalled to the UI thread. Each message in the inner-exception
			// chain goes on its own line, outermost first.
			Execute.OnUIThread(() => 
				{
					StringBuilder messageBuilder = new StringBuilder();
					Exception ex = e.Exception;
					messageBuilder.AppendFormat("{0}\n", ex.Message);
					ex = ex.InnerException;
					while (ex != null)
					{
						messageBuilder.AppendFormat("{0}\n", ex.Message);
						ex = ex.InnerException;
					}
					MessageBox.Show(messageBuilder.ToString(), "SML-Terminal", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
				});
		}

	}
}
