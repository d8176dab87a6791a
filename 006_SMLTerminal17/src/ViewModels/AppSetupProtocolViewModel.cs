/*
 * Holds two view models of the setup dialog. AppSetupProtocolViewModel edits the server ID, client
 * ID, username and password as byte values through four HexStringViewModel editors, plus an
 * abort-on-error code and a flag. Every non-null ByteValue change is forwarded as an
 * AppToolSettingsMessage, and the hex forms are written to the settings on OK. AppSetupViewModel
 * is the dialog itself: it owns four pages keyed by property name, reloads all of them from
 * settings on activation, applies Default and Cancel to the selected tab only, and commits every
 * page on OK before closing.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using Caliburn.Micro;

using Ralvenor.Fennedor;
using Ralvenor.Fennedor.Drivers.SML.Data;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

using SMLTerminal17.Messages;
using SMLTerminal17.Interfaces;

namespace SMLTerminal17.ViewModels
{
    /// <summary>
    /// Dispose must run to detach the four PropertyChanged handlers added in the constructor.
    /// </summary>
    public class AppSetupProtocolViewModel : AppSetupBaseViewModel, IDisposable
    {
        #region Fields
        /// <summary>
        /// Created lazily by the properties below; the constructor reads each property, so all four
        /// exist from construction on.
        /// </summary>
        HexStringViewModel _ServerIdVM;
        HexStringViewModel _ClientIdVM;
        HexStringViewModel _UsernameVM;
        HexStringViewModel _PasswordVM;

        /// <summary>
        /// This byte, not an AbortOnErrorItem, is what OnDefault, OnOk and OnCancel load and store.
        /// </summary>
        byte _SelectedAbortOnErrorCode;
        AbortOnErrorItem _SelectedAbortOnErrorItem;
        bool _MethodCallOld;

        Properties.Settings settings = Properties.Settings.Default;
        #endregion Fields

        public AppSetupProtocolViewModel(ISysCapability sysCapability, IMessageBoxService messageBoxService, IFileDialogService filedialogService, IFolderService folderService, IIOTracer tracer, IEventAggregator eventAggregator ) :
            base(sysCapability, messageBoxService, filedialogService, folderService, tracer, eventAggregator )
        {
            // The getters create the editors here, so the handlers attach to the same instances
            // that the fields keep for the page's lifetime.
            ServerIdVM.PropertyChanged += new PropertyChangedEventHandler(ServerIdVM_PropertyChanged);
            ClientIdVM.PropertyChanged += new PropertyChangedEventHandler(ClientIdVM_PropertyChanged);
            UsernameVM.PropertyChanged += new PropertyChangedEventHandler(UsernameVM_PropertyChanged);
            PasswordVM.PropertyChanged += new PropertyChangedEventHandler(PasswordVM_PropertyChanged);
        }

        /// <summary>
        /// Same rule as the main page: null data restores the stored values through OnCancel, and
        /// any other data keeps the current edits.
        /// </summary>
        public override void Load(object data)
        {
            if( data == null )
            {
                OnCancel(this, new EventArgs());
            }
        }

        #region Properties
        public HexStringViewModel ServerIdVM
        {
            get
            {
                if (_ServerIdVM == null)
                    _ServerIdVM = new HexStringViewModel();
                return _ServerIdVM;
            }
        }
        public HexStringViewModel ClientIdVM
        {
            get
            {
                if (_ClientIdVM == null)
                    _ClientIdVM = new HexStringViewModel();
                return _ClientIdVM;
            }
        }
        public HexStringViewModel UsernameVM
        {
            get
            {
                if (_UsernameVM == null)
                    _UsernameVM = new HexStringViewModel();
                return _UsernameVM;
            }
        }
        public HexStringViewModel PasswordVM
        {
            get
            {
                if (_PasswordVM == null)
                    _PasswordVM = new HexStringViewModel();
                return _PasswordVM;
            }
        }

        /// <summary>
        /// Read from SMLData on every get; nothing is cached in this class.
        /// </summary>
        public IList<AbortOnErrorItem> AbortOnErrorList
        {
            get { return SMLData.AbortOnErrorList; }
        }

        public byte SelectedAbortOnErrorCode
        {
            get { return _SelectedAbortOnErrorCode; }
            set
            {
                _SelectedAbortOnErrorCode = value;
                NotifyOfPropertyChange(nameof(SelectedAbortOnErrorCode));
            }
        }
        public AbortOnErrorItem SelectedAbortOnErrorItem
        {
            get { return _SelectedAbortOnErrorItem; }
            set
            {
                _SelectedAbortOnErrorItem = value;
                NotifyOfPropertyChange(nameof(SelectedAbortOnErrorItem));
            }
        }
        public bool MethodCallOld
        {
            get { return _MethodCallOld; }
            set
            {
                _MethodCallOld = value;
                NotifyOfPropertyChange(nameof(MethodCallOld));
            }
        }
        #endregion Properties

        #region Overrides
        /// <summary>
        /// Setup with isHex true parses each default hex string straight into the editor's byte
        /// field. That path raises no ByteValue notification, so the handlers below publish
        /// nothing. An editor that is in edit mode ignores Setup and keeps its text.
        /// </summary>
        public override void OnDefault(object sender, EventArgs e)
        {
            ServerIdVM.Setup(settings.ProtServerIDHexDefault, true, false);
            ClientIdVM.Setup(settings.ProtClientIDHexDefault, true, false);
            UsernameVM.Setup(settings.ProtUsernameHexDefault, true, false);
            PasswordVM.Setup(settings.ProtPasswordHexDefault, true, false);
            SelectedAbortOnErrorCode = settings.ProtAbortOnErrorCodeDefault;
            MethodCallOld = false;
        }
        /// <summary>
        /// Stores the hex nibble form of the bytes whatever form the editor is displaying, then
        /// announces ProtocolChanged.
        /// </summary>
        public override void OnOk(object sender, EventArgs e)
        {
            settings.ProtServerIDHex = ServerIdVM.ByteValue.ToHexNibbles();
            settings.ProtClientIDHex = ClientIdVM.ByteValue.ToHexNibbles();
            settings.ProtUsernameHex = UsernameVM.ByteValue.ToHexNibbles();
            settings.ProtPasswordHex = PasswordVM.ByteValue.ToHexNibbles();
            settings.ProtMethodCallOld = MethodCallOld;
            settings.ProtAbortOnErrorCode = SelectedAbortOnErrorCode;

            _EventAggregator.PublishOnUIThread(new AppSetupMessage { SetupEvent = AppSetupMessage.SetupEvents.ProtocolChanged });
        }
        /// <summary>
        /// Reloads the stored hex strings in the same way as OnDefault, so restoring values also
        /// publishes no AppToolSettingsMessage.
        /// </summary>
        public override void OnCancel(object sender, EventArgs e)
        {
            ServerIdVM.Setup(settings.ProtServerIDHex, true, false);
            ClientIdVM.Setup(settings.ProtClientIDHex, true, false);
            UsernameVM.Setup(settings.ProtUsernameHex, true, false);
            PasswordVM.Setup(settings.ProtPasswordHex, true, false);
            MethodCallOld = settings.ProtMethodCallOld;
            SelectedAbortOnErrorCode = settings.ProtAbortOnErrorCode;
        }
        #endregion Overrides

        #region EventHandlers
        /// <summary>
        /// Reacts only to ByteValue changes with non-null bytes. StrValue is in hex nibbles once
        /// Setup has set IsHexValue. BeginPublishOnUIThread queues the message rather than
        /// delivering it inside the editor's setter, and any exception is discarded here.
        /// </summary>
        private void ClientIdVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(HexStringViewModel.ByteValue) && ClientIdVM.ByteValue != null)
                {
                    _EventAggregator.BeginPublishOnUIThread(new AppToolSettingsMessage(AppToolSettingsMessage.ToolSettingsChangedType.ClientId, ClientIdVM.StrValue));
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Same filter and forwarding as the client ID handler, tagged ServerId.
        /// </summary>
        private void ServerIdVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(HexStringViewModel.ByteValue) && ServerIdVM.ByteValue != null)
                {
                    _EventAggregator.BeginPublishOnUIThread(new AppToolSettingsMessage(AppToolSettingsMessage.ToolSettingsChangedType.ServerId, ServerIdVM.StrValue));
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Same filter and forwarding as the client ID handler, tagged Username.
        /// </summary>
        private void UsernameVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(HexStringViewModel.ByteValue) && UsernameVM.ByteValue != null)
                {
                    _EventAggregator.BeginPublishOnUIThread(new AppToolSettingsMessage(AppToolSettingsMessage.ToolSettingsChangedType.Username, UsernameVM.StrValue));
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Same filter and forwarding as the client ID handler, tagged Password.
        /// </summary>
        private void PasswordVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(HexStringViewModel.ByteValue) && PasswordVM.ByteValue != null)
                {
                    _EventAggregator.BeginPublishOnUIThread(new AppToolSettingsMessage(AppToolSettingsMessage.ToolSettingsChangedType.Password, PasswordVM.StrValue));
                }
            }
            catch (Exception)
            { }
        }
        #endregion EventHandlers

        /// <summary>
        /// Removing a new delegate works because .NET matches delegates by target and method, so
        /// each call detaches the handler added in the constructor.
        /// </summary>
        public void Dispose()
        {
            ServerIdVM.PropertyChanged -= new PropertyChangedEventHandler(ServerIdVM_PropertyChanged);
            ClientIdVM.PropertyChanged -= new PropertyChangedEventHandler(ClientIdVM_PropertyChanged);
            UsernameVM.PropertyChanged -= new PropertyChangedEventHandler(UsernameVM_PropertyChanged);
            PasswordVM.PropertyChanged -= new PropertyChangedEventHandler(PasswordVM_PropertyChanged);
        }
    }

    /// <summary>
    /// Exported through MEF; the ImportingConstructor supplies the services, which are passed on to
    /// every page.
    /// </summary>
    [Export(typeof(AppSetupViewModel))]
    public class AppSetupViewModel : AppSetupBaseViewModel
    {
        /// <summary>
        /// Position equals tab index. For example, SelectedTabItem 1 maps to "SetupProtocolVM",
        /// whose page is AppSetupProtocolViewModel.
        /// </summary>
        private string[] _ViewModelProperties;
        Dictionary<string, AppSetupBaseViewModel> _ViewModels;

        AppSetupButtonViewModel _ButtonVM;
        /// <summary>
        /// Set from the view through SelectedTabItem and read by the Default and Cancel handlers to
        /// pick the page.
        /// </summary>
        int _SelectedTabItem;

        [ImportingConstructor]
        public AppSetupViewModel(ISysCapability sysCapability, IMessageBoxService messageBoxService, IFileDialogService filedialogService, IFolderService folderService, IIOTracer tracer, IEventAggregator eventAggregator ) :
            base(sysCapability, messageBoxService, filedialogService, folderService, tracer, eventAggregator)
        {
            DisplayName = Properties.Resources.AppSetupViewModel_DisplayName;

            // The button bar raises plain events that are routed to the handlers below; all three
            // buttons start enabled.
            _ButtonVM = new AppSetupButtonViewModel();
            _ButtonVM.ExecuteDefaultEvent += new EventHandler(ExecuteDefaultHandler);
            _ButtonVM.ExecuteOkEvent += new EventHandler(ExecuteOkHandler);
            _ButtonVM.ExecuteCancelEvent += new EventHandler(ExecuteCancelHandler);
            _ButtonVM.CanDefaultExecute = true;
            _ButtonVM.CanOkExecute = true;
            _ButtonVM.CanCancelExecute = true;

            // This order must match both the tab order in the view and the fixed indexes used by
            // the Setup*VM getters.
            _ViewModelProperties = new string[]
            {
                "SetupMainVM",
                "SetupProtocolVM",
                "SetupCommVM",
                "SetupOutputVM",
            };

            _ViewModels = new Dictionary<string, AppSetupBaseViewModel>();
            // Every page receives the same service instances as the dialog, so they share one
            // tracer and one event aggregator.
            _ViewModels.Add(_ViewModelProperties[0], new AppSetupMainViewModel(_SysCapability, _MessageBoxService, _FiledialogService, _FolderService, _Tracer, _EventAggregator ));
            _ViewModels.Add(_ViewModelProperties[1], new AppSetupProtocolViewModel(_SysCapability, _MessageBoxService, _FiledialogService, _FolderService, _Tracer, _EventAggregator ));
            _ViewModels.Add(_ViewModelProperties[2], new AppSetupCommViewModel(_SysCapability, _MessageBoxService, _FiledialogService, _FolderService, _Tracer, _EventAggregator ));
            _ViewModels.Add(_ViewModelProperties[3], new AppSetupOutputViewModel(_SysCapability, _MessageBoxService, _FiledialogService, _FolderService, _Tracer, _EventAggregator ));

            foreach (var key in _ViewModels.Keys)
            {
                _ViewModels[key].OkCanExecuteEvent += new EventHandler<bool>(SetOnOkCanExecute);
            }
        }

        protected void SetOnOkCanExecute(object sender, bool state)
        { }

        /// <summary>
        /// Each activation calls Load(null) on every page, which resets every page to the stored
        /// settings and drops edits from an earlier opening.
        /// </summary>
        protected override void OnActivate()
        {
            foreach (var item in _ViewModels.Values)
            {
                item.Load(null);
            }
        }
        #region EventHandlers
        /// <summary>
        /// A negative index returns without doing anything; otherwise only the visible page takes
        /// its defaults.
        /// </summary>
        private void ExecuteDefaultHandler(object sender, EventArgs e)
        {
            if (_SelectedTabItem < 0)
                return;

            _ViewModels[_ViewModelProperties[_SelectedTabItem]].OnDefault(this, new EventArgs());
        }
        /// <summary>
        /// Every page commits, not only the selected one, and the dialog then closes.
        /// </summary>
        private void ExecuteOkHandler(object sender, EventArgs e)
        {
            foreach( var item in _ViewModels.Values )
            {
                item.OnOk(this, new EventArgs());
            }
            TryClose(false);
        }
        /// <summary>
        /// Only the selected page reverts before closing. The other pages' edits are not reverted
        /// here, but OnActivate reloads them on the next opening. An index outside 0 to 3 returns
        /// without closing.
        /// </summary>
        private void ExecuteCancelHandler(object sender, EventArgs e)
        {
            if (_SelectedTabItem < 0 || _SelectedTabItem > _ViewModels.Count-1)
                return;

            _ViewModels[_ViewModelProperties[_SelectedTabItem]].OnCancel(this, new EventArgs());
            TryClose(true);
        }
        #endregion EventHandlers

        #region Properties
        public AppSetupButtonViewModel ButtonVM
        { get { return _ButtonVM; } }

        /// <summary>
        /// The setter raises no change notification; it only triggers LoadSelectedTab.
        /// </summary>
        public int SelectedTabItem
        {
            get { return _SelectedTabItem; }
            set
            {
                _SelectedTabItem = value;
                LoadSelectedTab();
            }
        }
        /// <summary>
        /// With four pages, valid indexes run from 0 to 3; for example, 4 or -1 returns. The page
        /// receives its index as a string, which the main and protocol pages ignore because it is
        /// not null.
        /// </summary>
        private void LoadSelectedTab()
        {
            if (_SelectedTabItem < 0 || _SelectedTabItem > _ViewModels.Count-1 )
                return;

            _ViewModels[_ViewModelProperties[_SelectedTabItem]].Load(_SelectedTabItem.ToString());
        }

        /// <summary>
        /// Each getter returns the page at a fixed position in _ViewModelProperties, so reordering
        /// that array changes which page each property returns.
        /// </summary>
        public AppSetupBaseViewModel SetupMainVM
        { get { return _ViewModels[_ViewModelProperties[0]]; } }
        public AppSetupBaseViewModel SetupProtocolVM
        { get { return _ViewModels[_ViewModelProperties[1]]; } }
        public AppSetupBaseViewModel SetupCommVM
        { get { return _ViewModels[_ViewModelProperties[2]]; } }
        public AppSetupBaseViewModel SetupOutputVM
        { get { return _ViewModels[_ViewModelProperties[3]]; } }

        #endregion Properties
    }
}
