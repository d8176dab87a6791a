/*
 * Root shell screen that builds the window title from the licence state and exposes the menu,
 * toolbar, status and main view models for the view to bind. The status view model is fetched once
 * in the constructor and kept, while the others are requested from the container on each property
 * read. The application settings are saved when the application is closing.
 */
using System;
using System.ComponentModel.Composition;

using Caliburn.Micro;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Interfaces;
using Ralvenor.Fennedor.Libraries.Providers.License;
using SMLTerminal17.Interfaces;
using SMLTerminal17.Messages;
using SMLTerminal17.Properties;
using SMLTerminal17.Utilities;

namespace SMLTerminal17.ViewModels
{
    //=========================================================================================================
    /// <summary>
    /// ShellViewModel Class
    /// SMLTerminal All Function Object 
    /// </summary>
    //=========================================================================================================
    [Export(typeof(IShell))]
    public class ShellViewModel : Screen,IShell
    {
        private Object _StatusVM;

        public ShellViewModel()
        {
            // A null License means no licence was found, which leaves the title as the bare
            // application name.
            var license = (AppLicense)IoC.GetInstance(typeof(AppLicense), null);
            string dname = "";

            // Title; without a licence (unlicensed mode) only the name is shown
            if (license.License == null)
            {
                dname = Resources.ShellViewModel_DisplayName;
            }
            else if (license.License.LicenseValue.LicType == RalvenorLicenseProvider.LicenseTypes.ReleaseTrialExpireAfter)
            {
                // For trial licences that expire, the title also shows the remaining value after
                // the company name.
                dname = String.Format("{0} [{1} {2} - {3}:{4}]", Resources.ShellViewModel_DisplayName, Resources.ShellViewModel_DisplayName_Registered, license.License.LicenseValue.Company, Resources.ShellViewModel_DisplayName_RemainingDays, license.License.LicenseValue.RemainingValue);
            }
            else
            {
                dname = String.Format("{0} [{1} {2}]", Resources.ShellViewModel_DisplayName, Resources.ShellViewModel_DisplayName_Registered, license.License.LicenseValue.Company);
            }
            DisplayName = dname;
            // Fetched once and kept, unlike the other view models, which are requested again on
            // every read.
            _StatusVM = IoC.GetInstance(typeof(MainStatusViewModel), "");
        }

        public Object MenuVM
        {
            get
            {
                return IoC.GetInstance(typeof(IMainMenu), "");
            }
        }
        public Object ToolbarVM
        {
            get
            {
                return IoC.GetInstance(typeof(MainToolViewModel), "");
            }
        }
        public Object StatusVM
        {
            get { return _StatusVM; }
        }

        public Object MainVM
        {
            get
            {
                return IoC.GetInstance(typeof(MainViewModel), "");
            }
        }

        public void OnApplicationClosing(object param)
        {
            // Persists in-memory settings changes, such as the trace format and XML-view flags,
            // which other view models write only to Settings.Default.
            Settings.Default.Save();
        }

        public void OnApplicationClosed(object param)
        {
        }
    }
}
