/*
 * Edits the communication settings: channel, device interface, serial COM and USB port with baud
 * rate and timeout, and TCP address, port and timeout. The port and baud lists come from
 * ISysCapability, and the channel and interface lists come from SML105Phys. The selections are
 * working copies held in this view model. OnCancel fills those copies from the application
 * settings, OnOk writes them back and publishes CommunicationChanged, and OnDefault overwrites the
 * settings and then reloads. Channel and device interface are the exception: their setters write
 * the setting and publish their own message at once, without waiting for OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Models;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
using SMLTerminal17.Interfaces;
using SMLTerminal17.Messages;
using SMLTerminal17.Models;

namespace SMLTerminal17.ViewModels
{
    public class AppSetupCommViewModel : AppSetupBaseViewModel
    {
        /// <summary>
        /// Refers to the single Settings.Default instance, so every write here is seen at once by
        /// all other code that reads those settings.
        /// </summary>
        Properties.Settings _Settings = Properties.Settings.Default;

        /// <summary>
        /// Read from SML105Phys on every get; the view model keeps no copy of the list.
        /// </summary>
        public ComChannel[] ComChannelList
        {
            get { return SML105Phys.ChannelList; }
        }

        private ComChannel _SelectedComChannel;
        public ComChannel SelectedComChannel
        {
            get { return _SelectedComChannel; }
            set
            {
                _SelectedComChannel = value;
                NotifyOfPropertyChange(() => SelectedComChannel);
                // A null selection only updates the view. Otherwise the channel is stored as its
                // enum name, which OnCancel later parses back with Enum.Parse, and the change is
                // announced through the event aggregator on the UI thread.
                if (value != null)
                {
                    _Settings.ComChannel = value.Channel.ToString();
                    _EventAggregator.PublishOnUIThread(new AppSetupMessage() { SetupEvent = AppSetupMessage.SetupEvents.ComChannelChanged });
                }
            }
        }

        public DevInterface[] DevInterfaceList
        {
            get { return SML105Phys.DevInterfaceList; }
        }

        private DevInterface _SelectedDevInterface;
        public DevInterface SelectedDevInterface
        {
            get { return _SelectedDevInterface; }
            set
            {
                _SelectedDevInterface = value;
                NotifyOfPropertyChange(() => SelectedDevInterface);

                // A null value stops here, so the baud rates keep their current values and nothing
                // is published.
                if (value == null) return;

                // Changing the device interface overwrites both baud rates: 19200 for LMN
                // and 921600 for anything else. Any earlier manual choice is lost, and it is only
                // persisted if OK follows.
                if (value.Interface == DevInterfaces.LMN)
                {
                    SelectedComCOMBaudrate = 19200;
                    SelectedComUSBBaudrate = 19200;
                }
                else
                {
                    SelectedComCOMBaudrate = 921600;
                    SelectedComUSBBaudrate = 921600;
                }

                if (value != null)
                {
                    // Stored as the enum name, the form that OnCancel parses back.
                    _Settings.DevInterface = value.Interface.ToString();
                    _EventAggregator.PublishOnUIThread(new AppSetupMessage() { SetupEvent = AppSetupMessage.SetupEvents.DevInterfaceChanged });
                }
            }
        }


        /// <summary>
        /// The COM and USB port lists and baud rate lists are read from ISysCapability on every
        /// get.
        /// </summary>
        public IList<SerialItem> ComCOMItemList
        {
            get { return _SysCapability.ComCOMPorts; }
        }

        private SerialItem _SelectedComCOMItem;
        public SerialItem SelectedComCOMItem
        {
            get { return _SelectedComCOMItem; }
            set
            {
                _SelectedComCOMItem = value;
                NotifyOfPropertyChange("SelectedComCOMItem");
            }
        }

        public IList<int> ComCOMBaudrateList
        {
            get { return _SysCapability.ComCOMBaudrates; }
        }

        private int _SelectedComCOMBaudrate;
        public int SelectedComCOMBaudrate
        {
            get { return _SelectedComCOMBaudrate; }
            set
            {
                _SelectedComCOMBaudrate = value;
                NotifyOfPropertyChange("SelectedComCOMBaudrate");
            }
        }

        private int _ComCOMTimeout;
        public int ComCOMTimeout
        {
            get { return _ComCOMTimeout; }
            set
            {
                _ComCOMTimeout = value;
                NotifyOfPropertyChange("ComCOMTimeout");
            }
        }

        public IList<SerialItem> ComUSBItemList
        {
            get { return _SysCapability.ComUSBPorts; }
        }


        public IList<int> ComUSBBaudrateList
        {
            get { return _SysCapability.ComUSBBaudrates; }
        }

        private SerialItem _SelectedComUSBItem;
        public SerialItem SelectedComUSBItem
        {
            get { return _SelectedComUSBItem; }
            set
            {
                _SelectedComUSBItem = value;
                NotifyOfPropertyChange("SelectedComUSBItem");
            }
        }

        private int _SelectedComUSBBaudrate;
        public int SelectedComUSBBaudrate
        {
            get { return _SelectedComUSBBaudrate; }
            set
            {
                _SelectedComUSBBaudrate = value;
                NotifyOfPropertyChange("SelectedComUSBBaudrate");
            }
        }

        private int _ComUSBTimeout;
        public int ComUSBTimeout
        {
            get { return _ComUSBTimeout; }
            set
            {
                _ComUSBTimeout = value;
                NotifyOfPropertyChange("ComUSBTimeout");
            }
        }

        private string _ComTcpAddress;
        public string ComTcpAddress
        {
            get { return _ComTcpAddress; }
            set
            {
                _ComTcpAddress = value;
                NotifyOfPropertyChange("ComTcpAddress");
            }
        }

        private int _ComTcpPort;
        public int ComTcpPort
        {
            get { return _ComTcpPort; }
            set
            {
                _ComTcpPort = value;
                NotifyOfPropertyChange("ComTcpPort");
            }
        }

        private int _ComTcpTimeout;
        public int ComTcpTimeout
        {
            get { return _ComTcpTimeout; }
            set
            {
                _ComTcpTimeout = value;
                NotifyOfPropertyChange("ComTcpTimeout");
            }
        }


        public AppSetupCommViewModel(ISysCapability sysCapability, IMessageBoxService messageBoxService, IFileDialogService filedialogService, IFolderService folderService, IIOTracer tracer, IEventAggregator eventAggregator) : base(sysCapability, messageBoxService, filedialogService, folderService, tracer, eventAggregator)
        {
        }

        public override
        void Load(object data)
        {
            // Only a null argument reloads the fields from settings; any non-null data leaves the
            // current values untouched.
            if (data == null) OnCancel(this, new EventArgs());
        }

        /// <summary>
        /// This writes defaults into settings directly, then reloads the bound properties from
        /// settings so the view shows them. Channel and device interface are not
        /// reset.
        /// </summary>
        public override
        void OnDefault(object sender, EventArgs e)
        {
            // With empty stored port names, the lookup in OnCancel selects a port only if the list
            // holds one whose name is empty, so usually both port selections come back null.
            _Settings.ComCOMPortname = "";
            _Settings.ComCOMBaudrate = 19200;
            _Settings.ComCOMTimeout = 1000;

            _Settings.ComUSBPortname = "";
            _Settings.ComUSBBaudrate = 19200;
            _Settings.ComUSBTimeout = 1000;

            _Settings.ComTcpAddress = "192.168.1.1";
            _Settings.ComTcpPort = 1000;
            _Settings.ComTcpTimeout = 1000;

            // This reload makes the defaults visible; without it the view would keep showing the
            // old values while the settings already hold the defaults.
            OnCancel(sender, e);
        }

        public override
        void OnOk(object sender, EventArgs e)
        {
            // With no port selected, the stored port name keeps its old value rather than being
            // cleared; baud rate and timeout are written in any case.
            if (SelectedComCOMItem != null) _Settings.ComCOMPortname = SelectedComCOMItem.Portname;
            _Settings.ComCOMBaudrate = SelectedComCOMBaudrate;
            _Settings.ComCOMTimeout = ComCOMTimeout;

            if (SelectedComUSBItem != null) _Settings.ComUSBPortname = SelectedComUSBItem.Portname;
            _Settings.ComUSBBaudrate = SelectedComUSBBaudrate;
            _Settings.ComUSBTimeout = ComUSBTimeout;

            _Settings.ComTcpAddress = ComTcpAddress;
            _Settings.ComTcpPort = ComTcpPort;
            _Settings.ComTcpTimeout = ComTcpTimeout;

            // Published only after all fields are written, so a handler that reads the settings
            // sees the complete new configuration. Channel and interface are not written here
            // because their setters have already stored them.
            _EventAggregator.PublishOnUIThread(new AppSetupMessage() { SetupEvent = AppSetupMessage.SetupEvents.CommunicationChanged });
        }

        public override
        void OnCancel(object sender, EventArgs e)
        {
            // FirstOrDefault gives null when the stored port name is not in the current list,
            // which leaves that selection empty.
            SelectedComCOMItem = (from c in ComCOMItemList where c.Portname == _Settings.ComCOMPortname select c).FirstOrDefault();
            SelectedComCOMBaudrate = _Settings.ComCOMBaudrate;
            ComCOMTimeout = _Settings.ComCOMTimeout;

            SelectedComUSBItem = (from c in ComUSBItemList where c.Portname == _Settings.ComUSBPortname select c).FirstOrDefault();
            SelectedComUSBBaudrate = _Settings.ComUSBBaudrate;
            ComUSBTimeout = _Settings.ComUSBTimeout;

            ComTcpAddress = _Settings.ComTcpAddress;
            ComTcpPort = _Settings.ComTcpPort;
            ComTcpTimeout = _Settings.ComTcpTimeout;

            // The backing fields are set directly instead of the properties. The
            // SelectedDevInterface setter would overwrite both baud rates just loaded (a stored
            // 115200 would become 921600 for any interface other than LMN), and both setters would
            // write settings and publish messages during a plain reload. Enum.Parse throws if the
            // stored text is not a name of the enum, and FirstOrDefault leaves the field null if
            // no list entry matches.
            _SelectedComChannel = (from c in ComChannelList where c.Channel == (ComChannels)Enum.Parse(typeof(ComChannels), _Settings.ComChannel) select c).FirstOrDefault();
            _SelectedDevInterface = (from c in DevInterfaceList where c.Interface == (DevInterfaces)Enum.Parse(typeof(DevInterfaces), _Settings.DevInterface) select c).FirstOrDefault();
        }
    }
}
