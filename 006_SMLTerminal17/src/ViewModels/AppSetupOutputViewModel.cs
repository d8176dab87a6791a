/*
 * Edits the output options: whether XML is created, and the maximum item or line counts of the
 * COSEM, push, log and XML windows. The properties are working copies. OnCancel and Load with null
 * fill them from settings, OnOk copies them back, and OnDefault resets only the copies, so
 * defaults reach the settings only when OK follows.
 */
using System;
using Caliburn.Micro;
using SMLTerminal17.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace SMLTerminal17.ViewModels
{
    public class AppSetupOutputViewModel : AppSetupBaseViewModel
    {
        Properties.Settings settings = Properties.Settings.Default;

        public AppSetupOutputViewModel(ISysCapability sysCapability, IMessageBoxService messageBoxService, IFileDialogService filedialogService, IFolderService folderService, IIOTracer tracer, IEventAggregator eventAggregator) : base(sysCapability, messageBoxService, filedialogService, folderService, tracer, eventAggregator)
        {
        }

        public override
        void Load(object data)
        {
            // Only a null argument loads the copies from settings; other data is ignored.
            if (data == null) OnCancel(this, new EventArgs());
        }

        private bool _CreateXML;
        public bool CreateXML
        {
            get { return _CreateXML; }
            set
            {
                _CreateXML = value;
                NotifyOfPropertyChange("CreateXML");
            }
        }

        private int _AppCosemWindowItemsMax;
        public int AppCosemWindowItemsMax
        {
            get { return _AppCosemWindowItemsMax; }
            set
            {
                // A negative value is dropped without notice: assigning -5 keeps the previous
                // limit and raises no notification. Zero is accepted. The other three limits
                // follow the same rule.
                if (value < 0) return;
                _AppCosemWindowItemsMax = value;
                NotifyOfPropertyChange("AppCosemWindowItemsMax");
            }
        }

        private int _AppPushWindowItemsMax;
        public int AppPushWindowItemsMax
        {
            get { return _AppPushWindowItemsMax; }
            set
            {
                if (value < 0) return;
                _AppPushWindowItemsMax = value;
                NotifyOfPropertyChange("AppPushWindowItemsMax");
            }
        }

        private int _AppLogWindowItemsMax;
        public int AppLogWindowItemsMax
        {
            get { return _AppLogWindowItemsMax; }
            set
            {
                if (value < 0) return;
                _AppLogWindowItemsMax = value;
                NotifyOfPropertyChange("AppLogWindowItemsMax");
            }
        }

        private int _AppXmlWindowLinesMax;
        public int AppXmlWindowLinesMax
        {
            get { return _AppXmlWindowLinesMax; }
            set
            {
                if (value < 0) return;
                _AppXmlWindowLinesMax = value;
                NotifyOfPropertyChange("AppXmlWindowLinesMax");
            }
        }



        /// <summary>
        /// The limit defaults come from the *Default settings; CreateXML defaults to off.
        /// </summary>
        public override
        void OnDefault(object sender, EventArgs e)
        {
            CreateXML = false;
            // The default values pass through the setters, so a negative default would be ignored
            // and the current limit kept.
            AppCosemWindowItemsMax = settings.AppCosemWindowItemsMaxDefault;
            AppPushWindowItemsMax = settings.AppPushWindowItemsMaxDefault;
            AppLogWindowItemsMax = settings.AppLogWindowItemsMaxDefault;
            AppXmlWindowLinesMax = settings.AppXmlWindowLinesMaxDefault;
        }

        public override
        void OnOk(object sender, EventArgs e)
        {
            // CreateXML is stored under the ProtCreateXML setting, which OnCancel reads back into
            // it.
            settings.ProtCreateXML = CreateXML;
            settings.AppCosemWindowItemsMax = AppCosemWindowItemsMax;
            settings.AppPushWindowItemsMax = AppPushWindowItemsMax;
            settings.AppLogWindowItemsMax = AppLogWindowItemsMax;
            settings.AppXmlWindowLinesMax = AppXmlWindowLinesMax;
        }

        public override
        void OnCancel(object sender, EventArgs e)
        {
            CreateXML = settings.ProtCreateXML;
            AppCosemWindowItemsMax = settings.AppCosemWindowItemsMax;
            AppPushWindowItemsMax = settings.AppPushWindowItemsMax;
            AppLogWindowItemsMax = settings.AppLogWindowItemsMax;
            AppXmlWindowLinesMax = settings.AppXmlWindowLinesMax;
        }
    }
}
