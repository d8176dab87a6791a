// Stands in for Caliburn.Micro's BootstrapperBase (Caliburn.Micro is not served by any registry;
// only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Starts the framework: fills AssemblySource, runs Configure, points IoC at the container and
    /// hooks the application's start, exit and unhandled exceptions.
    /// </summary>
    public abstract class BootstrapperBase
    {
        #region Fields

        private readonly bool _UseApplication;

        #endregion

        #region Constructors

        /// <summary>
        /// useApplication: hook Application.Current's Startup, Exit and DispatcherUnhandledException.
        /// </summary>
        protected BootstrapperBase(bool useApplication = true)
        {
            _UseApplication = useApplication;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the framework (call it once, from the constructor).
        /// </summary>
        public void Initialize()
        {
            foreach (Assembly assembly in SelectAssemblies())
            {
                if (!AssemblySource.Instance.Contains(assembly))
                {
                    AssemblySource.Instance.Add(assembly);
                }
            }

            if (_UseApplication)
            {
                Application application = Application.Current;
                application.Startup += OnStartup;
                application.Exit += OnExit;
                application.DispatcherUnhandledException += OnUnhandledException;
            }

            Configure();
            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = GetAllInstances;
            IoC.BuildUp = BuildUp;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The assemblies to search for views and parts.
        /// </summary>
        protected abstract IEnumerable<Assembly> SelectAssemblies();

        /// <summary>
        /// Sets up the container.
        /// </summary>
        protected abstract void Configure();

        protected abstract object GetInstance(Type service, string key);

        protected abstract IEnumerable<object> GetAllInstances(Type service);

        protected abstract void BuildUp(object instance);

        /// <summary>
        /// Called when the application starts.
        /// </summary>
        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        /// <summary>
        /// Called when the application exits.
        /// </summary>
        protected virtual void OnExit(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called for an exception the UI thread doesn't catch.
        /// </summary>
        protected virtual void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Shows the view of the TViewModel instance from IoC as the root window.
        /// </summary>
        protected void DisplayRootViewFor<TViewModel>()
        {
            IWindowManager windowManager = (IWindowManager)IoC.GetInstance(typeof(IWindowManager), null);
            windowManager.ShowWindow(IoC.GetInstance(typeof(TViewModel), null));
        }

        #endregion
    }
}
