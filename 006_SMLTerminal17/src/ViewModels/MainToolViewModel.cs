/*
 * Backs the main toolbar, which holds the communication channel, the device interface, serial and
 * TCP settings, four protocol hex values and the communication command buttons. Most state lives
 * in the shared application settings object. Some properties read and write that object directly,
 * and others keep a backing field that the constructor loads and each setter writes back. When
 * settings change or are restored elsewhere, AppSetupMessage and AppMenuMessage handlers re-read
 * them through the public setters so bound controls refresh. Command buttons only publish
 * AppMenuMessage events, and their enabled state comes back through AppMenuRefreshMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
// ReSharper disable InconsistentNaming

using Caliburn.Micro;
using SMLTerminal17.Interfaces;
using SMLTerminal17.Messages;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Models;
using SMLTerminal17.Models;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using SMLTerminal17.Utilities;

namespace SMLTerminal17.ViewModels
{
    /// <summary>
    /// Exported to MEF under its own concrete type, so importers ask for MainToolViewModel itself
    /// rather than an interface.
    /// </summary>
    [Export(typeof(MainToolViewModel))]
    public class MainToolViewModel : AppBaseViewModel
            , IHandle<AppSetupMessage>
            , IHandle<AppMenuMessage>
            , IHandle<AppMenuRefreshMessage>
            , IHandle<AppToolSettingsMessage>
    {
        /// <summary>
        /// MEF supplies the three services. The constructor assigns backing fields rather than
        /// properties, so no setter side effects run here: nothing is written to settings, toolbar
        /// visibility is not recalculated from the channel, baud rates are not reset for the
        /// interface and no menu refresh is published. Subscribing to the aggregator comes after
        /// every field is loaded, so any message handled later sees a complete state.
        /// </summary>
        [ImportingConstructor]
        public MainToolViewModel(IAppStatus appStatus, ISysCapability sysCapability, IEventAggregator eventAggregator)
                    : base(appStatus)
        {
            _SysCapability = sysCapability;
            _EventAggregator = eventAggregator;

            // Properties.Settings.Default is the application-wide settings instance, so every
            // write in this class changes values that any other reader of the same settings sees.
            _AppSettings = Properties.Settings.Default;

            // Setup...
            _SelectedComChannel = ComChannelList.Where(c => c.Channel == (ComChannels)Enum.Parse(typeof(ComChannels), _AppSettings.ComChannel)).FirstOrDefault();
            // Enum.Parse throws if a stored name is not a member of the enum, which stops
            // construction. A valid name that matches no list entry leaves the selection null
            // through FirstOrDefault.
            _SelectedDevInterface = DevInterfaceList.Where(c => c.Interface == (DevInterfaces)Enum.Parse(typeof(DevInterfaces), _AppSettings.DevInterface)).FirstOrDefault();

            // Port names are compared exactly. If the stored port is not among the ports the
            // capability service currently lists, the selection starts as null and the stored name
            // stays in settings.
            _SelectedComCOMItem = ComCOMItemList.Where(c => c.Portname == _AppSettings.ComCOMPortname).FirstOrDefault();
            _SelectedComUSBItem = ComUSBItemList.Where(c => c.Portname == _AppSettings.ComUSBPortname).FirstOrDefault();

            // The stored flags are loaded as they are and not derived from the channel. The rule
            // that shows one of the COM, USB and Ethernet toolbars applies only when
            // SelectedComChannel is set later.
            _ToolbarChannelVisibillity = _AppSettings.ToolbarChannelVisibility;
            _ToolbarComCOMVisibillity = _AppSettings.ToolbarComCOMVisibility;
            _ToolbarComUSBVisibillity = _AppSettings.ToolbarComUSBVisibility;
            _ToolbarEthernetVisibillity = _AppSettings.ToolbarEthernetVisibility;
            _ToolbarProtocolVisibillity = _AppSettings.ToolbarProtocolVisibility;
            _ToolbarCommandVisibillity = _AppSettings.ToolbarCommandVisibillity;

            // Band and band index values are copied as stored, with no range check.
            _ToolbarChannelBand = _AppSettings.ToolbarChannelBand;
            _ToolbarComCOMBand = _AppSettings.ToolbarComCOMBand;
            _ToolbarComUSBBand = _AppSettings.ToolbarComUSBBand;
            _ToolbarEthernetBand = _AppSettings.ToolbarEthernetBand;
            _ToolbarProtocolBand = _AppSettings.ToolbarProtocolBand;
            _ToolbarCommandBand = _AppSettings.ToolbarCommandBand;

            _ToolbarChannelBandIdx = _AppSettings.ToolbarChannelBandIdx;
            _ToolbarComCOMBandIdx = _AppSettings.ToolbarComCOMBandIdx;
            _ToolbarComUSBBandIdx = _AppSettings.ToolbarComUSBBandIdx;
            _ToolbarEthernetBandIdx = _AppSettings.ToolbarEthernetBandIdx;
            _ToolbarProtocolBandIdx = _AppSettings.ToolbarProtocolBandIdx;
            _ToolbarCommandBandIdx = _AppSettings.ToolbarCommandBandIdx;

            _EventAggregator.Subscribe(this);

            // Reading the four hex view model getters here creates them and hooks their change
            // handlers before any stored value is applied.
            SetupProtVMs();
        }

        /// <summary>
        /// Each setup event re-reads one group of settings and assigns it through the public
        /// setters so bound controls are notified. Events not listed here are ignored.
        /// </summary>
        public void Handle(AppSetupMessage message)
        {
            // Assigning through SelectedComChannel recalculates the COM, USB and Ethernet toolbar
            // flags, publishes a ViewMenu refresh and writes the same channel name back to
            // settings. The DevInterfaceChanged branch likewise goes through SelectedDevInterface,
            // so both stored baud rates are replaced by that interface's fixed rate.
            if(message.SetupEvent == AppSetupMessage.SetupEvents.ComChannelChanged)
            {
                // Setup...
                SelectedComChannel = ComChannelList.Where(c => c.Channel == (ComChannels)Enum.Parse(typeof(ComChannels), _AppSettings.ComChannel)).FirstOrDefault();
            }
            else if(message.SetupEvent == AppSetupMessage.SetupEvents.DevInterfaceChanged)
            {
                // Setup...
                SelectedDevInterface = DevInterfaceList.Where(c => c.Interface == (DevInterfaces)Enum.Parse(typeof(DevInterfaces), _AppSettings.DevInterface)).FirstOrDefault();
            }
            else if(message.SetupEvent == AppSetupMessage.SetupEvents.ProtocolChanged)
            {
                // The protocol values live in the hex view models, so they are loaded again from
                // the settings.
                SetupProtVMs();
            }
            else if(message.SetupEvent == AppSetupMessage.SetupEvents.CommunicationChanged)
            {
                // Setup...
                SelectedComCOMItem = ComCOMItemList.Where(c => c.Portname == _AppSettings.ComCOMPortname).FirstOrDefault();
                // The port selections are assigned before the baud rates. Baud rates, timeouts and
                // TCP values are read from the settings and written straight back, so for them
                // these assignments mainly raise change notifications.
                SelectedComCOMBaudrate = _AppSettings.ComCOMBaudrate;
                ComCOMTimeout = _AppSettings.ComCOMTimeout;

                SelectedComUSBItem = ComUSBItemList.Where(c => c.Portname == _AppSettings.ComUSBPortname).FirstOrDefault();
                SelectedComUSBBaudrate = _AppSettings.ComUSBBaudrate;
                ComUSBTimeout = _AppSettings.ComUSBTimeout;

                // The TCP values are not validated here; whatever the settings hold is shown.
                ComTcpAddress = _AppSettings.ComTcpAddress;
                ComTcpPort = _AppSettings.ComTcpPort;
                ComTcpTimeout = _AppSettings.ComTcpTimeout;
            }
            else if(message.SetupEvent == AppSetupMessage.SetupEvents.CommandChanged)
            {
                // These 'Command' tab properties are only needed for 'Command' tab editing, but this is our notification message that settings has been restored.
                ContReadIntervalMS = _AppSettings.AppContinuousReadIntervalMs;
            }
        }

        /// <summary>
        /// Only the ToolbarVisibillity event is handled. The command events that this view model
        /// publishes also reach it through its own subscription and match no branch.
        /// </summary>
        public void Handle(AppMenuMessage message)
        {
            if(message.MenuEvent == AppMenuMessage.MenuEvents.ToolbarVisibillity)
            {
                // Setup...
                ToolbarChannelVisibillity = _AppSettings.ToolbarChannelVisibility;
                // Reloading the flags does not apply the channel rule, so the stored COM, USB and
                // Ethernet flags are shown as they are, even if more than one of them is true.
                ToolbarComCOMVisibillity = _AppSettings.ToolbarComCOMVisibility;
                ToolbarComUSBVisibillity = _AppSettings.ToolbarComUSBVisibility;
                ToolbarEthernetVisibillity = _AppSettings.ToolbarEthernetVisibility;
                ToolbarProtocolVisibillity = _AppSettings.ToolbarProtocolVisibility;
                ToolbarCommandVisibillity = _AppSettings.ToolbarCommandVisibillity;
            }
        }

        /// <summary>
        /// The position of each entry in CanExecutes decides which guard it sets, so the sender
        /// must keep this order. For CommunicationMenu the array needs at least eight entries, or
        /// indexing throws IndexOutOfRangeException. For ProcessXmlRequest only entry 0 is read.
        /// Other refresh events, such as the ViewMenu one this class publishes, are ignored.
        /// </summary>
        public void Handle(AppMenuRefreshMessage message)
        {
            if (message.RefreshEvent == AppMenuRefreshMessage.RefreshEvents.CommunicationMenu)
            {
                // Entries 0 to 2 are the single commands, 3 to 5 their group variants, and 6 and 7
                // continuous read start and stop. For example, an array starting { true, false,
                // true } enables Read and Action and disables Write.
                CanCommCommandRead = message.CanExecutes[0];
                CanCommCommandWrite = message.CanExecutes[1];
                CanCommCommandAction = message.CanExecutes[2];

                CanCommCommandReadGrp = message.CanExecutes[3];
                CanCommCommandWriteGrp = message.CanExecutes[4];
                CanCommCommandActionGrp = message.CanExecutes[5];

                CanCommCommandContReadStart = message.CanExecutes[6];
                CanCommCommandContReadStop = message.CanExecutes[7];
            }
            else if (message.RefreshEvent == AppMenuRefreshMessage.RefreshEvents.ProcessXmlRequest)
            {
                CanCommCommandXmlExec = message.CanExecutes[0];
            }
        }

        /// <summary>
        /// Applies a value sent by another part of the application to one of the four hex view
        /// models, using the suppressEvent flag the same way SetupProtVMs does. Kinds other than
        /// the four listed match no case and are ignored.
        /// </summary>
        public void Handle(AppToolSettingsMessage message)
        {
            switch (message.Kind)
            {
                case AppToolSettingsMessage.ToolSettingsChangedType.ServerId:
                    ServerIdVM.Setup(message.NewValue, suppressEvent: true);
                    break;
                case AppToolSettingsMessage.ToolSettingsChangedType.ClientId:
                    ClientIdVM.Setup(message.NewValue, suppressEvent: true);
                    break;
                case AppToolSettingsMessage.ToolSettingsChangedType.Username:
                    UsernameVM.Setup(message.NewValue, suppressEvent: true);
                    break;
                case AppToolSettingsMessage.ToolSettingsChangedType.Password:
                    PasswordVM.Setup(message.NewValue, suppressEvent: true);
                    break;
            }
        }

        #region Channels Group

        /// <summary>
        /// Read from SML105Phys on every access, so it is whatever that source holds when the
        /// binding reads it.
        /// </summary>
        public ComChannel[] ComChannelList
        {
            get { return SML105Phys.ChannelList; }
        }

        /// <summary>
        /// Selecting a channel shows exactly one of the COM, USB and Ethernet toolbars and hides
        /// the other two. For example, USBPort gives false, true, false.
        /// </summary>
        public ComChannel SelectedComChannel
        {
            get
            {
                return _SelectedComChannel;
            }
            set
            {
                _SelectedComChannel = value;
                // The notification is raised before the toolbar flags change. The ViewMenu refresh
                // below is published even when value is null, and it then carries the flags left
                // by the previous channel.
                NotifyOfPropertyChange(() => SelectedComChannel);

                if(value != null)
                {
                    // The channel is stored by enum name, which is the form the constructor and
                    // the setup handler parse back.
                    _AppSettings.ComChannel = value.Channel.ToString();

                    // Every channel other than COMPort and USBPort falls through to the Ethernet
                    // toolbar.
                    if (value.Channel == ComChannels.COMPort)
                    {
                        ToolbarComCOMVisibillity = true;
                        ToolbarComUSBVisibillity = false;
                        ToolbarEthernetVisibillity = false;
                    }
                    else if (value.Channel == ComChannels.USBPort)
                    {
                        ToolbarComCOMVisibillity = false;
                        ToolbarComUSBVisibillity = true;
                        ToolbarEthernetVisibillity = false;
                    }
                    else
                    {
                        ToolbarComCOMVisibillity = false;
                        ToolbarComUSBVisibillity = false;
                        ToolbarEthernetVisibillity = true;
                    }
                }

                // PublishOnUIThread delivers the message on the UI thread. Receivers read the
                // three flags by position, in COM, USB and Ethernet order.
                _EventAggregator.PublishOnUIThread(
                    new AppMenuRefreshMessage()
                    {
                        RefreshEvent = AppMenuRefreshMessage.RefreshEvents.ViewMenu,
                        CanExecutes = new bool[] { ToolbarComCOMVisibillity, ToolbarComUSBVisibillity, ToolbarEthernetVisibillity }
                    }
                );
            }
        }

        public DevInterface[] DevInterfaceList
        {
            get { return SML105Phys.DevInterfaceList; }
        }

        /// <summary>
        /// When the value is not null, the setter stores the interface by enum name and then
        /// overwrites both baud rates. Choosing an interface therefore replaces any baud rate
        /// picked before it. A null value only updates the field and raises the notification.
        /// </summary>
        public DevInterface SelectedDevInterface
        {
            get
            {
                return _SelectedDevInterface;
            }
            set
            {
                _SelectedDevInterface = value;
                NotifyOfPropertyChange(() => SelectedDevInterface);

                if(value != null)
                {
                    _AppSettings.DevInterface = value.Interface.ToString();
                    // LMN sets both baud rates to 19200. Every other interface sets them to
                    // 921600.
                    if (value.Interface == DevInterfaces.LMN)
                    {
                        // The rates go through the baud rate setters, so they reach the settings
                        // and the bound controls at once.
                        SelectedComCOMBaudrate = 19200;
                        SelectedComUSBBaudrate = 19200;
                    }
                    else
                    {
                        SelectedComCOMBaudrate = 921600;
                        SelectedComUSBBaudrate = 921600;
                    }
                }
            }
        }
        #endregion

        #region COM Group

        /// <summary>
        /// Reads the port list from the capability service on each access. RefreshComCOMList asks
        /// the service to refresh it and then raises the notification that makes the view read it
        /// again.
        /// </summary>
        public IList<SerialItem> ComCOMItemList
        {
            get { return _SysCapability.ComCOMPorts; }
        }

        /// <summary>
        /// The wait cursor is disposed when the using block ends, even if the refresh throws. The
        /// notification is raised by name so bindings to ComCOMItemList reload the list. The
        /// current selection is not matched against the new list.
        /// </summary>
        public void RefreshComCOMList()
        {
            using (new WaitCursor())
            {
                _SysCapability.RefreshComCOMPorts();

                NotifyOfPropertyChange("ComCOMItemList");
            }
        }

        /// <summary>
        /// A null value updates the field but keeps the last stored port name in settings, so that
        /// name can still be matched on a later reload.
        /// </summary>
        public SerialItem SelectedComCOMItem
        {
            get
            {
                return _SelectedComCOMItem;
            }
            set
            {
                _SelectedComCOMItem = value;
                NotifyOfPropertyChange(() => SelectedComCOMItem);

                if (value != null)
                {
                    _AppSettings.ComCOMPortname = SelectedComCOMItem.Portname;
                }
            }
        }

        public IList<int> ComCOMBaudrateList
        {
            get { return _SysCapability.ComCOMBaudrates; }
        }

        /// <summary>
        /// This property has no backing field, so the settings object is its only store. A write
        /// from elsewhere shows up on the next read, but the view learns of it only when a setter
        /// or a handler raises the notification.
        /// </summary>
        public int SelectedComCOMBaudrate
        {
            get { return _AppSettings.ComCOMBaudrate; }
            set
            {
                _AppSettings.ComCOMBaudrate = value;
                NotifyOfPropertyChange(() => SelectedComCOMBaudrate);
            }
        }

        /// <summary>
        /// The timeout is stored as given, with no range check.
        /// </summary>
        public int ComCOMTimeout
        {
            get { return _AppSettings.ComCOMTimeout; }
            set
            {
                _AppSettings.ComCOMTimeout = value;
                NotifyOfPropertyChange(() => ComCOMTimeout);
            }
        }

        #endregion

        #region COM USB Group

        public IList<SerialItem> ComUSBItemList
        {
            get { return _SysCapability.ComUSBPorts; }
        }

        /// <summary>
        /// Follows the same steps as RefreshComCOMList, for the USB port list.
        /// </summary>
        public void RefreshComUSBList()
        {
            using (new WaitCursor())
            {
                _SysCapability.RefreshComUSBPorts();

                NotifyOfPropertyChange("ComUSBItemList");
            }
        }

        /// <summary>
        /// Follows the same rule as SelectedComCOMItem: null keeps the stored USB port name.
        /// </summary>
        public SerialItem SelectedComUSBItem
        {
            get
            {
                return _SelectedComUSBItem;
            }
            set
            {
                _SelectedComUSBItem = value;
                NotifyOfPropertyChange(() => SelectedComUSBItem);

                if (value != null)
                {
                    _AppSettings.ComUSBPortname = SelectedComUSBItem.Portname;
                }
            }
        }

        public IList<int> ComUSBBaudrateList
        {
            get { return _SysCapability.ComCOMBaudrates; }
        }

        /// <summary>
        /// Backed only by the settings, like SelectedComCOMBaudrate. SelectedDevInterface also
        /// writes it.
        /// </summary>
        public int SelectedComUSBBaudrate
        {
            get { return _AppSettings.ComUSBBaudrate; }
            set
            {
                _AppSettings.ComUSBBaudrate = value;
                NotifyOfPropertyChange(() => SelectedComUSBBaudrate);
            }
        }

        public int ComUSBTimeout
        {
            get { return _AppSettings.ComUSBTimeout; }
            set
            {
                _AppSettings.ComUSBTimeout = value;
                NotifyOfPropertyChange(() => ComUSBTimeout);
            }
        }

        #endregion

        #region Ethernet Group

        /// <summary>
        /// TCP address, port and timeout are written straight into the settings, without parsing or
        /// validation.
        /// </summary>
        public string ComTcpAddress
        {
            get { return _AppSettings.ComTcpAddress; }
            set
            {
                _AppSettings.ComTcpAddress = value;
                NotifyOfPropertyChange(() => ComTcpAddress);
            }
        }

        public int ComTcpPort
        {
            get { return _AppSettings.ComTcpPort; }
            set
            {
                _AppSettings.ComTcpPort = value;
                NotifyOfPropertyChange(() => ComTcpPort);
            }
        }

        public int ComTcpTimeout
        {
            get { return _AppSettings.ComTcpTimeout; }
            set
            {
                _AppSettings.ComTcpTimeout = value;
                NotifyOfPropertyChange(() => ComTcpTimeout);
            }
        }

        #endregion

        #region Protocol Group

        /// <summary>
        /// Created on first read, with the handler subscribed at that moment. Because the field is
        /// never replaced, the handler is attached once no matter how often the getter runs. Each
        /// byte change the view model reports is then saved to settings as hex text.
        /// </summary>
        public HexStringViewModel ServerIdVM
        {
            get
            {
                if (_ServerIdVM == null)
                {
                    _ServerIdVM = new HexStringViewModel();
                    _ServerIdVM.OnByteValueChangedEvent += ServerIdVMByteValueChangedHandler;
                }
                return _ServerIdVM;
            }
        }

        /// <summary>
        /// ToHexNibbles turns the bytes into the string stored in ProtServerIDHex, the same setting
        /// SetupProtVMs later passes to Setup.
        /// </summary>
        void ServerIdVMByteValueChangedHandler(object sender, HexStringEventArgs e)
        {
            _AppSettings.ProtServerIDHex = e.ByteValue.ToHexNibbles();
        }

        /// <summary>
        /// Uses the same lazy creation and single subscription as ServerIdVM, and its handler
        /// writes ProtClientIDHex.
        /// </summary>
        public HexStringViewModel ClientIdVM
        {
            get
            {
                if (_ClientIdVM == null)
                {
                    _ClientIdVM = new HexStringViewModel();
                    _ClientIdVM.OnByteValueChangedEvent += ClientIdVMByteValueChangedHandler;
                }
                return _ClientIdVM;
            }
        }

        void ClientIdVMByteValueChangedHandler(object sender, HexStringEventArgs e)
        {
            _AppSettings.ProtClientIDHex = e.ByteValue.ToHexNibbles();
        }

        /// <summary>
        /// Uses the same pattern as ServerIdVM, and its handler writes ProtUsernameHex.
        /// </summary>
        public HexStringViewModel UsernameVM
        {
            get
            {
                if (_UsernameVM == null)
                {
                    _UsernameVM = new HexStringViewModel();
                    _UsernameVM.OnByteValueChangedEvent += UsernameVMByteValueChangedHandler;
                }
                return _UsernameVM;
            }
        }

        void UsernameVMByteValueChangedHandler(object sender, HexStringEventArgs e)
        {
            _AppSettings.ProtUsernameHex = e.ByteValue.ToHexNibbles();
        }

        /// <summary>
        /// Uses the same pattern as ServerIdVM, and its handler writes ProtPasswordHex.
        /// </summary>
        public HexStringViewModel PasswordVM
        {
            get
            {
                if (_PasswordVM == null)
                {
                    _PasswordVM = new HexStringViewModel();
                    _PasswordVM.OnByteValueChangedEvent += PasswordVMByteValueChangedHandler;
                }
                return _PasswordVM;
            }
        }

        void PasswordVMByteValueChangedHandler(object sender, HexStringEventArgs e)
        {
            _AppSettings.ProtPasswordHex = e.ByteValue.ToHexNibbles();
        }

        /// <summary>
        /// Called from the constructor and on ProtocolChanged. Reading each getter creates that
        /// view model on first use. The stored hex strings are then applied with suppressEvent set,
        /// in the same way the values from AppToolSettingsMessage are.
        /// </summary>
        private void SetupProtVMs()
        {
            ServerIdVM.Setup(_AppSettings.ProtServerIDHex, suppressEvent: true);
            ClientIdVM.Setup(_AppSettings.ProtClientIDHex, suppressEvent: true);
            UsernameVM.Setup(_AppSettings.ProtUsernameHex, suppressEvent: true);
            PasswordVM.Setup(_AppSettings.ProtPasswordHex, suppressEvent: true);
        }

        #endregion

        #region Toolbar Band Location

        /// <summary>
        /// Each band setter updates its field, raises the notification and then writes the
        /// settings, so the field and the stored value are equal after any set.
        /// </summary>
        public int ToolbarChannelBand    // 1-based, so 1st band...
        {
            get => _ToolbarChannelBand;
            set
            {
                _ToolbarChannelBand = value;
                NotifyOfPropertyChange(() => ToolbarChannelBand);
                _AppSettings.ToolbarChannelBand = value;
            }
        }

        public int ToolbarComCOMBand    // 1-based, so 1st band...
        {
            get => _ToolbarComCOMBand;
            set
            {
                _ToolbarComCOMBand = value;
                NotifyOfPropertyChange(() => ToolbarComCOMBand);
                _AppSettings.ToolbarComCOMBand = value;
            }
        }

        public int ToolbarComUSBBand    // 1-based, so 1st band...
        {
            get => _ToolbarComUSBBand;
            set
            {
                _ToolbarComUSBBand = value;
                NotifyOfPropertyChange(() => ToolbarComUSBBand);
                _AppSettings.ToolbarComUSBBand = value;
            }
        }

        public int ToolbarEthernetBand    // 1-based, so 1st band...
        {
            get => _ToolbarEthernetBand;
            set
            {
                _ToolbarEthernetBand = value;
                NotifyOfPropertyChange(() => ToolbarEthernetBand);
                _AppSettings.ToolbarEthernetBand = value;
            }
        }

        public int ToolbarProtocolBand    // 1-based, so 1st band...
        {
            get => _ToolbarProtocolBand;
            set
            {
                _ToolbarProtocolBand = value;
                NotifyOfPropertyChange(() => ToolbarProtocolBand);
                _AppSettings.ToolbarProtocolBand = value;
            }
        }

        public int ToolbarCommandBand    // 1-based, so 1st band...
        {
            get => _ToolbarCommandBand;
            set
            {
                _ToolbarCommandBand = value;
                NotifyOfPropertyChange(() => ToolbarCommandBand);
                _AppSettings.ToolbarCommandBand = value;
            }
        }

        /// <summary>
        /// The index setters keep the same order as the band setters: field, notification, then
        /// settings.
        /// </summary>
        public int ToolbarChannelBandIdx    // 0-based, so 1st band... index
        {
            get => _ToolbarChannelBandIdx;
            set
            {
                _ToolbarChannelBandIdx = value;
                NotifyOfPropertyChange(() => ToolbarChannelBandIdx);
                _AppSettings.ToolbarChannelBandIdx = value;
            }
        }

        public int ToolbarComCOMBandIdx    // 0-based, so 1st band... Index
        {
            get => _ToolbarComCOMBandIdx;
            set
            {
                _ToolbarComCOMBandIdx = value;
                NotifyOfPropertyChange(() => ToolbarComCOMBandIdx);
                _AppSettings.ToolbarComCOMBandIdx = value;
            }
        }

        public int ToolbarComUSBBandIdx    // 0-based, so 1st band... Index
        {
            get => _ToolbarComUSBBandIdx;
            set
            {
                _ToolbarComUSBBandIdx = value;
                NotifyOfPropertyChange(() => ToolbarComUSBBandIdx);
                _AppSettings.ToolbarComUSBBandIdx = value;
            }
        }

        public int ToolbarEthernetBandIdx    // 0-based, so 1st band... Index
        {
            get => _ToolbarEthernetBandIdx;
            set
            {
                _ToolbarEthernetBandIdx = value;
                NotifyOfPropertyChange(() => ToolbarEthernetBandIdx);
                _AppSettings.ToolbarEthernetBandIdx = value;
            }
        }

        public int ToolbarProtocolBandIdx    // 0-based, so 1st band... Index
        {
            get => _ToolbarProtocolBandIdx;
            set
            {
                _ToolbarProtocolBandIdx = value;
                NotifyOfPropertyChange(() => ToolbarProtocolBandIdx);
                _AppSettings.ToolbarProtocolBandIdx = value;
            }
        }

        public int ToolbarCommandBandIdx    // 0-based, so 1st band... Index
        {
            get => _ToolbarCommandBandIdx;
            set
            {
                _ToolbarCommandBandIdx = value;
                NotifyOfPropertyChange(() => ToolbarCommandBandIdx);
                _AppSettings.ToolbarCommandBandIdx = value;
            }
        }

        #endregion

        #region Toolbar Visibillity

        /// <summary>
        /// Visibility setters save every change, including the ones SelectedComChannel makes, so
        /// the channel rule also ends up in the stored flags.
        /// </summary>
        public bool ToolbarChannelVisibillity
        {
            get => _ToolbarChannelVisibillity;
            set
            {
                _ToolbarChannelVisibillity = value;
                NotifyOfPropertyChange(() => ToolbarChannelVisibillity);
                _AppSettings.ToolbarChannelVisibility = value;
            }
        }

        public bool ToolbarComCOMVisibillity
        {
            get => _ToolbarComCOMVisibillity;
            set
            {
                _ToolbarComCOMVisibillity = value;
                NotifyOfPropertyChange(() => ToolbarComCOMVisibillity);
                _AppSettings.ToolbarComCOMVisibility = value;
            }
        }

        public bool ToolbarComUSBVisibillity
        {
            get => _ToolbarComUSBVisibillity;
            set
            {
                _ToolbarComUSBVisibillity = value;
                NotifyOfPropertyChange(() => ToolbarComUSBVisibillity);
                _AppSettings.ToolbarComUSBVisibility = value;
            }
        }

        public bool ToolbarEthernetVisibillity
        {
            get => _ToolbarEthernetVisibillity;
            set
            {
                _ToolbarEthernetVisibillity = value;
                NotifyOfPropertyChange(() => ToolbarEthernetVisibillity);
                _AppSettings.ToolbarEthernetVisibility = value;
            }
        }

        public bool ToolbarProtocolVisibillity
        {
            get => _ToolbarProtocolVisibillity;
            set
            {
                _ToolbarProtocolVisibillity = value;
                NotifyOfPropertyChange(() => ToolbarProtocolVisibillity);
                _AppSettings.ToolbarProtocolVisibility = value;
            }
        }

        public bool ToolbarCommandVisibillity
        {
            get => _ToolbarCommandVisibillity;
            set
            {
                _ToolbarCommandVisibillity = value;
                NotifyOfPropertyChange(() => ToolbarCommandVisibillity);
                _AppSettings.ToolbarCommandVisibillity = value;
            }
        }

        #endregion

        #region Communication Group Commands

        /// <summary>
        /// Command methods only publish an AppMenuMessage on the UI thread; the work is done by
        /// whichever subscriber handles that event. Under Caliburn.Micro's naming convention,
        /// CanCommCommandRead guards the action bound to this method, and its change notification
        /// makes the framework re-check that guard.
        /// </summary>
        public void CommCommandRead()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandRead });
        }

        /// <summary>
        /// This class sets the guard only from AppMenuRefreshMessage. Because it starts false, the
        /// action stays disabled until the first refresh arrives.
        /// </summary>
        public bool CanCommCommandRead
        {
            get => _CanCommCommandRead;
            set
            {
                _CanCommCommandRead = value;
                NotifyOfPropertyChange(() => CanCommCommandRead);
            }
        }



        /// <summary>
        /// Publishes CommCommandWrite and is guarded by CanCommCommandWrite under the same
        /// convention.
        /// </summary>
        public void CommCommandWrite()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandWrite });
        }

        public bool CanCommCommandWrite
        {
            get => _CanCommCommandWrite;
            set
            {
                _CanCommCommandWrite = value;
                NotifyOfPropertyChange(() => CanCommCommandWrite);
            }
        }



        /// <summary>
        /// Publishes CommCommandAction and is guarded by CanCommCommandAction.
        /// </summary>
        public void CommCommandAction()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandAction });
        }

        public bool CanCommCommandAction
        {
            get => _CanCommCommandAction;
            set
            {
                _CanCommCommandAction = value;
                NotifyOfPropertyChange(() => CanCommCommandAction);
            }
        }



        /// <summary>
        /// The group variants publish their own events and have their own guards, which are set
        /// from entries 3 to 5 of the refresh message.
        /// </summary>
        public void CommCommandReadGrp()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandReadGrp });
        }

        public bool CanCommCommandReadGrp
        {
            get => _CanCommCommandReadGrp;
            set
            {
                _CanCommCommandReadGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandReadGrp);
            }
        }



        public void CommCommandWriteGrp()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandWriteGrp });
        }

        public bool CanCommCommandWriteGrp
        {
            get => _CanCommCommandWriteGrp;
            set
            {
                _CanCommCommandWriteGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandWriteGrp);
            }
        }



        public void CommCommandActionGrp()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandActionGrp });
        }

        public bool CanCommCommandActionGrp
        {
            get => _CanCommCommandActionGrp;
            set
            {
                _CanCommCommandActionGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandActionGrp);
            }
        }

        // These properties are only needed for 'Command' tab editing, because the Restore process is not automagic...
        public int ContReadIntervalMS
        {
            // Backed only by the settings. The CommandChanged setup event re-assigns it so the
            // bound field shows a restored value.
            get { return _AppSettings.AppContinuousReadIntervalMs; }
            set
            {
                _AppSettings.AppContinuousReadIntervalMs = value;
                NotifyOfPropertyChange(() => ContReadIntervalMS);
            }
        }

        /// <summary>
        /// Start and stop have separate guards, entries 6 and 7 of the refresh message, so the
        /// sender decides each one independently.
        /// </summary>
        public void CommCommandContReadStart()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandContReadStart });
        }

        public bool CanCommCommandContReadStart
        {
            get => _CanCommCommandContReadStart;
            set
            {
                _CanCommCommandContReadStart = value;
                NotifyOfPropertyChange(() => CanCommCommandContReadStart);
            }
        }

        public void CommCommandContReadStop()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandContReadStop });
        }

        public bool CanCommCommandContReadStop
        {
            get => _CanCommCommandContReadStop;
            set
            {
                _CanCommCommandContReadStop = value;
                NotifyOfPropertyChange(() => CanCommCommandContReadStop);
            }
        }

        /// <summary>
        /// Its guard comes from the ProcessXmlRequest refresh and not from the CommunicationMenu
        /// one.
        /// </summary>
        public void CommCommandXmlExec()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage() { MenuEvent = AppMenuMessage.MenuEvents.CommCommandXmlExec });
        }

        public bool CanCommCommandXmlExec
        {
            get => _CanCommCommandXmlExec;
            set
            {
                _CanCommCommandXmlExec = value;
                NotifyOfPropertyChange(() => CanCommCommandXmlExec);
            }
        }

        #endregion

        #region ViewModel Stuff...

        /// <summary>
        /// These services are injected through the constructor and kept for the lifetime of the
        /// view model.
        /// </summary>
        private ISysCapability _SysCapability;
        private IEventAggregator _EventAggregator;

        /// <summary>
        /// The shared settings store. Many properties read and write it directly instead of using a
        /// backing field.
        /// </summary>
        private Properties.Settings _AppSettings;

        /// <summary>
        /// The current selections. Each may be null when nothing in its list matches the stored
        /// setting.
        /// </summary>
        private ComChannel _SelectedComChannel;
        private DevInterface _SelectedDevInterface;
        private SerialItem _SelectedComCOMItem;
        private SerialItem _SelectedComUSBItem;

        /// <summary>
        /// Created lazily by their getters and never replaced, so each handler subscription is made
        /// only once.
        /// </summary>
        private HexStringViewModel _ServerIdVM;
        private HexStringViewModel _ClientIdVM;
        private HexStringViewModel _UsernameVM;
        private HexStringViewModel _PasswordVM;

        /// <summary>
        /// These mirror the band settings; the constructor loads them and each setter writes them
        /// back.
        /// </summary>
        private int _ToolbarChannelBand;
        private int _ToolbarComCOMBand;
        private int _ToolbarComUSBBand;
        private int _ToolbarEthernetBand;
        private int _ToolbarProtocolBand;
        private int _ToolbarCommandBand;

        private int _ToolbarChannelBandIdx;
        private int _ToolbarComCOMBandIdx;
        private int _ToolbarComUSBBandIdx;
        private int _ToolbarEthernetBandIdx;
        private int _ToolbarProtocolBandIdx;
        private int _ToolbarCommandBandIdx;

        /// <summary>
        /// These mirror the visibility settings. SelectedComChannel sets the COM, USB and Ethernet
        /// flags as a group.
        /// </summary>
        private bool _ToolbarChannelVisibillity;
        private bool _ToolbarComCOMVisibillity;
        private bool _ToolbarComUSBVisibillity;
        private bool _ToolbarEthernetVisibillity;
        private bool _ToolbarProtocolVisibillity;
        private bool _ToolbarCommandVisibillity;

        /// <summary>
        /// Guards for the command actions. They stay false until an AppMenuRefreshMessage sets
        /// them.
        /// </summary>
        private bool _CanCommCommandRead;
        private bool _CanCommCommandWrite;
        private bool _CanCommCommandAction;

        private bool _CanCommCommandReadGrp;
        private bool _CanCommCommandWriteGrp;
        private bool _CanCommCommandActionGrp;

        private bool _CanCommCommandContReadStart;
        private bool _CanCommCommandContReadStop;

        private bool _CanCommCommandXmlExec;
        #endregion
    }
}
