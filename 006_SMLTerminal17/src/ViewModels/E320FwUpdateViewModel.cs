/*
 * Runs a firmware update from a .bin file chosen by the user. On activation it picks the hardware
 * interface from the stored baud rate of the current channel, and it restores the last file path
 * from settings. Choosing a file updates that setting at once. RunFwUpdateExecute passes the file
 * and interface to ICommandService and keeps IsUpdateRunning true while the command is awaited.
 * The Can... properties follow the Caliburn.Micro guard convention for the action methods of the
 * same names.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Caliburn.Micro;
using SMLTerminal17.Helpers;
using SMLTerminal17.Interfaces;

namespace SMLTerminal17.ViewModels
{
    [Export(typeof(E320FwUpdateViewModel))]
    public sealed class E320FwUpdateViewModel : Screen
    {
        Properties.Settings _Settings = Properties.Settings.Default;
        private ICommandService _CommandService;
        protected IFileDialogService _FiledialogService;

        private string _FwUpdateFile = string.Empty;
        private FwUpdateInterfaceType _UsedHwInterface;
        private bool _IsUpdateRunning = false;

        private bool _CanRunFwUpdateExecute = true;
        private bool _CanCommandSelectUpdateFileExecute = true;
        private bool _CanCloseDialogExecute = true;

        public string FwUpdateFile
        {
            get { return _FwUpdateFile; }
            set
            {
                if (_FwUpdateFile == value) return;
                _FwUpdateFile = value;
                // The path is stored in settings as soon as it changes, so the next activation
                // starts with it even if no update is run.
                _Settings.E320FwUpgradeFilePath = value;
                NotifyOfPropertyChange(() => FwUpdateFile);
            }
        }

        public FwUpdateInterfaceType UsedHwInterface
        {
            get { return _UsedHwInterface; }
            set
            {
                if (_UsedHwInterface == value) return;
                _UsedHwInterface = value;
                NotifyOfPropertyChange(() => UsedHwInterface);
            }
        }

        public bool IsUpdateRunning
        {
            get { return _IsUpdateRunning; }
            set
            {
                if (_IsUpdateRunning == value) return;
                _IsUpdateRunning = value;
                NotifyOfPropertyChange(() => IsUpdateRunning);
            }
        }

        [ImportingConstructor]
        public E320FwUpdateViewModel(IFileDialogService filedialogService, ICommandService commandService)
        {
            _FiledialogService = filedialogService;
            _CommandService = commandService;
            DisplayName = Properties.Resources.E320FwUpdateViewModel_DisplayName;
        }

        protected override
        void OnActivate()
        {
            // The USB baud rate counts when the stored channel is USBPort, and the COM baud rate
            // otherwise. Above 115200 the RS485 interface is chosen; otherwise the optical head is
            // used. For example, COM at 921600 gives RS485, COM at 19200 gives the optical head,
            // and exactly 115200 still gives the optical head.
            if ((_Settings.ComChannel == Ralvenor.Fennedor.Drivers.CommonPhyIO.ComChannels.USBPort.ToString() ? _Settings.ComUSBBaudrate : _Settings.ComCOMBaudrate) > 115200)
            {
                UsedHwInterface = FwUpdateInterfaceType.RS485Intf;
            }
            else
            {
                UsedHwInterface = FwUpdateInterfaceType.OpticalHead;
            }
            // A null or empty stored path becomes an empty string.
            FwUpdateFile = !string.IsNullOrEmpty(_Settings.E320FwUpgradeFilePath) ? _Settings.E320FwUpgradeFilePath : string.Empty;
        }

        public async
        void RunFwUpdateExecute()
        {
            // Being async void, the method gives its caller nothing to await, so exceptions are
            // caught here and shown in a message box. The finally block clears IsUpdateRunning
            // after both success and failure.
            try
            {
                IsUpdateRunning = true;
                await _CommandService.CommandUpdateFirmware(FwUpdateFile, UsedHwInterface);
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("An error occured: \n" + e.ToString(), "Error!", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            finally
            {
                IsUpdateRunning = false;
            }
        }

        public
        void CommandSelectUpdateFileExecute()
        {
            string path = string.Empty;
            try
            {
                // If GetDirectoryName throws on the current value, the exception is swallowed and
                // the dialog opens with an empty start folder.
                path = Path.GetDirectoryName(FwUpdateFile);
            }
            catch (Exception) { }
            string result = _FiledialogService.OpenFile(path, ".bin", "Open upgrade file (*.bin)");
            // An empty result means the dialog was cancelled, and the current file is kept.
            if (!string.IsNullOrEmpty(result)) FwUpdateFile = result;
        }

        public
        void CloseDialogExecute()
        {
            // Closes the screen with a false dialog result.
            this.TryClose(false);
        }

        public bool CanRunFwUpdateExecute
        {
            get { return _CanRunFwUpdateExecute; }
            set
            {
                _CanRunFwUpdateExecute = value;
                NotifyOfPropertyChange(() => CanRunFwUpdateExecute);
            }
        }
        public bool CanCommandSelectUpdateFileExecute
        {
            get { return _CanCommandSelectUpdateFileExecute; }
            set
            {
                _CanCommandSelectUpdateFileExecute = value;
                NotifyOfPropertyChange(() => CanCommandSelectUpdateFileExecute);
            }
        }
        public bool CanCloseDialogExecute
        {
            get { return _CanCloseDialogExecute; }
            set
            {
                _CanCloseDialogExecute = value;
                NotifyOfPropertyChange(() => CanCloseDialogExecute);
            }
        }
    }
}
