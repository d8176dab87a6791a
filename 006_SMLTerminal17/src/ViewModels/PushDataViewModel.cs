/*
 * Receives pushed SML data over a serial channel and shows it in a bounded, selectable list. The
 * constructor subscribes to the command service's push event and restores the channel, COM port
 * and USB port choices from application settings. The public setters write any later changes back
 * to those settings. Each received GetList response adds a header row and then one row per list
 * entry, trimming the oldest rows to stay within the configured maximum. Copy and clear actions
 * work on the items' IsSelected flags. Starting and stopping reception are passed to the command
 * service.
 */
namespace SMLTerminal17.ViewModels
{
    using System.Windows;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Text;
    using System.Windows.Threading;
    using Caliburn.Micro;
    using Ralvenor.Fennedor.Drivers.CommonPhyIO;
    using Ralvenor.Fennedor.Drivers.CommonPhyIO.Models;
    using Ralvenor.Fennedor.Drivers.SML.Data;
    using Ralvenor.Fennedor.Drivers.SML.Data.Models;
    using Interfaces;
    using Models;
    using Properties;
    using Utilities;

    /// <summary>Push Data View Model</summary>
    [Export(typeof (PushDataViewModel))]
    public class PushDataViewModel : PropertyChangedBase
    {
        /// <summary>Constructor</summary>
        [ImportingConstructor]
        public PushDataViewModel(IAppStatus appStatus, ISysCapability sysCapability,
            IMessageBoxService messageBoxService, ICommandService commandService)
        {
            _SysCapability = sysCapability;
            _CommandService = commandService;
            _CommandService.PushDataReceivedEvent += PushDataReceivedHandler;

            // The stored channel name is parsed back into the enum and matched against the
            // filtered channel list. Assigning the fields directly here, instead of using the
            // setters, avoids writing the settings back while they are being loaded.
            _SelectedComChannel = ComChannelList
                .Where(c => c.Channel == (ComChannels) System.Enum.Parse(typeof (ComChannels), _AppSettings.PushComChannel))
                .FirstOrDefault();
            if (_SelectedComChannel.Channel == ComChannels.COMPort)
                IsCOMChannel = true;
            else
                IsCOMChannel = false;

            // Each stored port name is matched against the currently enumerated ports, so a port
            // that is no longer present leaves its selection null.
            _SelectedComCOMItem = ComCOMItemList
                .Where(c => c.Portname == _AppSettings.PushCOMPortname).FirstOrDefault();
            _SelectedComUSBItem = ComUSBItemList
                .Where(c => c.Portname == _AppSettings.PushUSBPortname).FirstOrDefault(); 
        }
        
        private void PushDataReceivedHandler(object sender, CommandServiceEventArgs e)
        {
            foreach (var m in e.SMLFile.SmlMessage)
            {
                // Only GetList responses are shown; every other message type in the received file
                // is ignored.
                if (m.Item is SMLGetListRes)
                {
                    // A new header row goes in before each response's entries, so every received
                    // batch appears as its own block in the list.
                    _Header = new PushDataHeader(new string[] { "Name", "Value", "Unit", "Sec-Idx", "Status" });
                    AddToPushDataList(_Header);
                    NotifyOfPropertyChange(() => PushDataList);
                    // Selecting each item as it is added keeps the selection on the newest row, so
                    // a bound view can follow incoming data.
                    SelectedListItem = _Header;

                    foreach (var entry in ((SMLGetListRes)m.Item).valList)
                    {
                        // An entry with this object name has its value rewritten in place through
                        // FormatServerID before it is listed.
                        if (entry.NValObjName.Value == "1-0:96.1.0.255")
                            entry.NValVal.Value = SMLData.FormatServerID(entry.NValVal.Value);
                        AddToPushDataList(entry);
                        NotifyOfPropertyChange(() => PushDataList);
                        SelectedListItem = entry;
                    }
                }
            }
        }

        private PushDataHeader _Header = new PushDataHeader(new[] { "Name", "Value", "Unit", "Sec-Idx", "Status" });

        #region Transport Paramater - Channel List
        private ISysCapability _SysCapability;
        private ICommandService _CommandService;

        private ComChannel[] _ComChannelList;
        public ComChannel[] ComChannelList
        {
            // Built once and cached; Ethernet is never offered for push reception.
            get { return _ComChannelList ??
                    (_ComChannelList = SML105Phys.ChannelList.Where(c => c.Channel != ComChannels.Ethernet).ToArray()); }
        }

        private ComChannel _SelectedComChannel;
        public ComChannel SelectedComChannel
        {
            get { return _SelectedComChannel; }
            set
            {
                _SelectedComChannel = value;
                // The channel is stored by its enum name, which is the same string the constructor
                // parses back.
                _AppSettings.PushComChannel = _SelectedComChannel.Channel.ToString();
                if (_SelectedComChannel.Channel == ComChannels.COMPort)
                    IsCOMChannel = true;
                else
                    IsCOMChannel = false;
                NotifyOfPropertyChange(() => SelectedComChannel);
            }
        }

        private bool _IsCOMChannel;
        public bool IsCOMChannel
        {
            get { return _IsCOMChannel; }
            set
            {
                _IsCOMChannel = value;
                // The USB flag is always kept as the opposite of the COM flag, and it has no
                // setter of its own, so this is the only place it changes.
                _IsUSBChannel = !value;
                NotifyOfPropertyChange(() => IsCOMChannel);
                NotifyOfPropertyChange(() => IsUSBChannel);
            }
        }

        private bool _IsUSBChannel;
        public bool IsUSBChannel
        {
            get { return _IsUSBChannel; }
        }

        #endregion

        #region Transport Parameter - COM Port
        public IList<SerialItem> ComCOMItemList
        {
            // Both port lists are read live from the capability service, and the refresh methods
            // re-enumerate the ports and then raise a change notification so bound lists reload.
            get { return _SysCapability.ComCOMPorts; }
        }

        public void RefreshComCOMList()
        {
            using (new WaitCursor())
            {
                _SysCapability.RefreshComCOMPorts();
                NotifyOfPropertyChange(() => ComCOMItemList);
            }
        }

        private SerialItem _SelectedComCOMItem;
        public SerialItem SelectedComCOMItem
        {
            get { return _SelectedComCOMItem; }
            set
            {
                _SelectedComCOMItem = value;
                NotifyOfPropertyChange(() => SelectedComCOMItem);
                // A null selection, for example after the port list is re-enumerated, leaves the
                // stored port name untouched.
                if (value != null) _AppSettings.PushCOMPortname = SelectedComCOMItem.Portname;
            }
        }

        public IList<int> PushBaudrateList
        {
            get { return _SysCapability.PushBaudrates; }
        }

        /// <summary>
        /// There is no backing field; the baud rate and timeout properties read and write the
        /// application settings directly.
        /// </summary>
        public int SelectedPushBaudrate
        {
            get { return _AppSettings.PushBaudrate; }
            set
            {
                _AppSettings.PushBaudrate = value;
                NotifyOfPropertyChange(() => SelectedPushBaudrate);
            }
        }
        #endregion

        #region Transport Parameter - USB Port
        public IList<SerialItem> ComUSBItemList
        {
            get { return _SysCapability.ComUSBPorts; }
        }

        public void RefreshComUSBList()
        {
            using (new WaitCursor())
            {
                _SysCapability.RefreshComUSBPorts();
                NotifyOfPropertyChange(() => ComUSBItemList);
            }
        }
        
        private SerialItem _SelectedComUSBItem;
        public SerialItem SelectedComUSBItem
        {
            get { return _SelectedComUSBItem; }
            set
            {
                _SelectedComUSBItem = value;
                NotifyOfPropertyChange(() => SelectedComUSBItem);
                if (value != null) _AppSettings.PushUSBPortname = SelectedComUSBItem.Portname;
            }
        }
        #endregion

        #region Transport Parameter - Misc

        public int PushTimeout
        {
            get { return _AppSettings.PushTimeout; }
            set
            {
                _AppSettings.PushTimeout = value;
                NotifyOfPropertyChange(() => PushTimeout);
            }
        }

        #endregion

        #region Data List

        private SMLDataBase _SelectedListItem;
        public SMLDataBase SelectedListItem
        {
            get { return _SelectedListItem; }
            set
            {
                _SelectedListItem = value;
                NotifyOfPropertyChange(() => SelectedListItem);
            }
        }

        private Dispatcher _Dispatcher = Dispatcher.CurrentDispatcher;
        private Properties.Settings _AppSettings = Settings.Default;
        private void AddToPushDataList(SMLDataBase item)
        {
            // Rows are removed from the front so that, after the add, the list holds at most the
            // configured maximum. Example: maximum 100, count 100 gives 100-100+1 = 1 removal,
            // then the add brings it back to 100; count 5 gives a negative value and nothing is
            // removed. Min caps the removals at Count, so a maximum of 0 with 10 rows clears all
            // 10.
            int removeItems = System.Math.Min(
                PushDataList.Count - SMLTerminal17.Properties.Settings.Default.AppPushWindowItemsMax + 1, PushDataList.Count);
            if (removeItems > 0)
            {
                for (int i = 0; i < removeItems; i++)
                {
                    PushDataList.RemoveAt(0);
                }
            }
            PushDataList.Add(item);
        }

        private IObservableCollection<SMLDataBase> _PushDataList;
        public IObservableCollection<SMLDataBase> PushDataList
        {
            get
            {
                if (_PushDataList == null)
                    _PushDataList = new BindableCollection<SMLDataBase>();
                return _PushDataList;
            }
            set
            {
                _PushDataList = value;
                NotifyOfPropertyChange(() => PushDataList);
            }
        }

        public void StartPushCommand()
        {
            _CommandService.StartPushMessageReceiving(new PushParameter());
        }

        public void StopPushCommand()
        {
            _CommandService.StopPushMessageReceiving();
        }

        public void PushDataCopySelected()
        {
            var sb = new StringBuilder();
            foreach (var dataItem in PushDataList)
            {
                if (dataItem.IsSelected)
                {
                    // Each item is written with its ToString form and a "\n" separator, and copied
                    // items are deselected. The clipboard is replaced only when at least one item
                    // was copied.
                    sb.AppendFormat("{0}\n", dataItem);
                    dataItem.IsSelected = false;
                }
            }
            if (sb.Length > 0)
            {
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetText(sb.ToString());
            }
        }

        public void PushDataCopyAll()
        {
            var sb = new StringBuilder();
            foreach (var dataItem in PushDataList)
            {
                sb.AppendFormat("{0}\n", dataItem);
                // Every item is copied and deselected, and an empty list leaves the clipboard as
                // it was.
                dataItem.IsSelected = false;
            }
            if (sb.Length > 0)
            {
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetText(sb.ToString());
            }
        }

        public void PushDataClearSelected()
        {
            // The selected items are gathered into a list first, because removing them from the
            // collection while the Where query is still being enumerated would throw.
            var dataItems = PushDataList.Where(t => t.IsSelected).ToList();
            foreach (SMLDataBase dataItem in dataItems)
            {
                PushDataList.Remove(dataItem);
            }
        }

        public void PushDataClearAll()
        {
            PushDataList.Clear();
        }

        private static NamedValue _DummyNVal = new NamedValue("--------", "--------");
        /// <summary>
        /// One NamedValue instance fills all four fields of this static placeholder entry.
        /// </summary>
        private static SMLListEntry _DummyEntry = new SMLListEntry() { NValObjName = _DummyNVal, NValValue = _DummyNVal, NValValTime = _DummyNVal, NValStatus = _DummyNVal };

        #endregion
    }
}
