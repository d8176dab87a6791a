using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using Caliburn.Micro;
using Ralvenor.Fennedor.Drivers.SML;
using Ralvenor.Fennedor.Drivers.SML.Client;

namespace SMLTerminal17.ViewModels
{
    /// <summary>
    /// Exported to MEF under its own type so the container can create it; as a Screen it carries
    /// the DisplayName set at the end of the constructor.
    /// </summary>
    [Export(typeof(AppAboutViewModel))]
    public sealed class AppAboutViewModel : Screen
    {
        public AppAboutViewModel()
        {
            // GetCustomAttribute returns null when the assembly lacks the attribute, so each of
            // these six attributes must be present; otherwise reading its property further down
            // throws.
            AssemblyTitleAttribute attributeTitle = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
            AssemblyCopyrightAttribute attributeCopyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
            AssemblyCompanyAttribute attributeCompany = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute));
            AssemblyProductAttribute attributeProduct = (AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));
            AssemblyDescriptionAttribute attributeDescription = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyDescriptionAttribute));
            AssemblyFileVersionAttribute attributeFileVersion = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute));
            // The as cast yields null if the locator returns something other than an AppLicense,
            // and the instance must exist because its License member is read at once. A null
            // License selects the unlicensed text; otherwise the registered caption and the
            // licensed company are joined with one space.
            AppLicense license = IoC.GetInstance(typeof(AppLicense), null) as AppLicense;
            // Without a licence (unlicensed mode) the box says so instead of naming a company.
            Registered = license.License == null ? Properties.Resources.MainStatusView_AppNotLicensed
                : string.Format("{0} {1}", Properties.Resources.ShellViewModel_DisplayName_Registered, license.License.LicenseValue.Company);
            Title = attributeTitle.Title;
            Company = attributeCompany.Company;
            Product = attributeProduct.Product;
            Description = attributeDescription.Description;
            Version = $"Version {attributeFileVersion.Version}";
            // The driver version is formatted the same way, behind its own fixed prefix.
            VersionSML = $"RALVENOR SML Version {DriverSML.GetVersion()}";
            Copyright = attributeCopyright.Copyright;
            // The caption comes from the resource strings, not from the assembly attributes.
            DisplayName = Properties.Resources.AppAboutViewModel_DisplayName;
        }

        /// <summary>
        /// Every property here follows one pattern: the setter returns early when the new string
        /// equals the old one (value comparison through ==), so assigning the same text twice
        /// raises no second notification.
        /// </summary>
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title == value) return;
                _Title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        private string _Company;
        public string Company
        {
            get { return _Company; }
            set
            {
                if (_Company == value) return;
                _Company = value;
                NotifyOfPropertyChange(() => Company);
            }
        }

        private string _Product;
        public string Product
        {
            get { return _Product; }
            set
            {
                if (_Product == value) return;
                _Product = value;
                NotifyOfPropertyChange(() => Product);
            }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description == value) return;
                _Description = value;
                NotifyOfPropertyChange(() => Description);
            }
        }

        private string _Version;
        public string Version
        {
            get { return _Version; }
            set
            {
                if (_Version == value) return;
                _Version = value;
                NotifyOfPropertyChange(() => Version);
            }
        }

        private string _VersionSML;
        public string VersionSML
        {
            get { return _VersionSML; }
            set
            {
                if (_VersionSML == value) return;
                _VersionSML = value;
                NotifyOfPropertyChange(() => VersionSML);
            }
        }

        private string _Registered;
        public string Registered
        {
            get { return _Registered; }
            set
            {
                if (_Registered == value) return;
                _Registered = value;
                NotifyOfPropertyChange(() => Registered);
            }
        }

        private string _Functionality;
        public string Functionality
        {
            get { return _Functionality; }
            set
            {
                if (_Functionality == value) return;
                _Functionality = value;
                NotifyOfPropertyChange(() => Functionality);
            }
        }

        private string _LibraryVersion;
        public string LibraryVersion
        {
            get { return _LibraryVersion; }
            set
            {
                if (_LibraryVersion == value) return;
                _LibraryVersion = value;
                NotifyOfPropertyChange(() => LibraryVersion);
            }
        }

        private string _Copyright;
        public string Copyright
        {
            get { return _Copyright; }
            set
            {
                if (_Copyright == value) return;
                _Copyright = value;
                NotifyOfPropertyChange(() => Copyright);
            }
        }        
    }
}
