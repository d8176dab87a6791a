/*
 * Shared base for the setup pages. The constructor stores the services each page uses. The virtual
 * Load, OnDefault, OnOk and OnCancel hooks do nothing here, so a page overrides only the actions
 * it handles. A page reports whether OK may run by calling OnOkCanExecute, which raises
 * OkCanExecuteEvent for any subscriber.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using SMLTerminal17.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace SMLTerminal17.ViewModels
{
    public class AppSetupBaseViewModel : Screen
    {
        /// <summary>
        /// Static, so one dictionary is shared by every instance of every derived page.
        /// </summary>
        protected static Dictionary<string, string> _ErrorDictionary = new Dictionary<string, string>();
        protected ISysCapability _SysCapability;
        protected IMessageBoxService _MessageBoxService;
        protected IFileDialogService _FiledialogService;
        protected IIOTracer _Tracer;
        protected IFolderService _FolderService;
        protected IEventAggregator _EventAggregator;

        public AppSetupBaseViewModel(ISysCapability sysCapability, IMessageBoxService messageBoxService, IFileDialogService filedialogService, IFolderService folderService, IIOTracer tracer, IEventAggregator eventAggregator)
        {
            _SysCapability = sysCapability;
            _MessageBoxService = messageBoxService;
            _FiledialogService = filedialogService;
            _FolderService = folderService;
            _Tracer = tracer;
            _EventAggregator = eventAggregator;
        }

        public event EventHandler<bool> OkCanExecuteEvent;
        protected
        void OnOkCanExecute(bool state)
        {
            OkCanExecuteEvent?.Invoke(this, state);
        }

        public virtual
        void Load(object data) { }

        public virtual
        void OnDefault(object sender, EventArgs e) { }
        public virtual
        void OnOk(object sender, EventArgs e) { }
        public virtual
        void OnCancel(object sender, EventArgs e) { }
    }
}
