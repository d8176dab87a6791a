/*
 * Drives a meter from a terminal UI: it builds an SML client context from the current application
 * settings, sends COSEM read, write and action requests or typed XML requests through the injected
 * services, and reports each request and response through events while updating the shared app
 * status. It also starts and stops push message reception and runs a repeating read loop on a
 * background task. It runs a firmware update that writes a boot switch over SML and then hands the
 * meter to the DLT645 service. Each context passes the license or device check before any port
 * object is built.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.DLT645.Interfaces;
using Ralvenor.Fennedor.Drivers.DLT645.Model;
using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Client.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Cosem;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.SML.Xml;
using Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

using SMLTerminal17.Helpers;
using SMLTerminal17.Interfaces;
using SMLTerminal17.Models;
using SMLTerminal17.Properties;

#region eLicensing

using Ralvenor.Fennedor.Drivers.Trace;

#endregion

namespace SMLTerminal17.Services
{
   /// <summary>
   /// Exported to the MEF container under ICommandService, so importers of that interface receive
   /// this class; the container supplies the arguments of the importing constructor below.
   /// </summary>
   [Export(typeof(SMLTerminal17.Interfaces.ICommandService))]
   public class CommandService : ICommandService
   {

      #region Const

      //******************************************************************
      /// <summary>
      ///    Const for time a meter needs to reboot
      /// </summary>
      private const int CONST_FW_UPDATE_METER_REBOOT_TIME_MS = 6000;

      #endregion

      #region Fields

      private readonly IMessageBoxService _MessageBoxService;

      private readonly IAppStatus _AppStatus;

      private readonly ISMLCosemService _CosemService;

      private readonly ISMLXmlService _XmlService;

      private readonly ISMLClientService _SmlClientService;

      private readonly IDLT645ClientService _Dlt645Service;

      /// <summary>
      /// Lower-cased two-letter language code of the culture current when the service was built; a
      /// later culture change is not picked up.
      /// </summary>
      private string _ISOLanguage;

      private readonly IIOTracer _Tracer;

      /// <summary>
      /// Push context of the latest StartPushMessageReceiving call; null until the first start,
      /// which lets StopPushMessageReceiving return early, and replaced by each new start.
      /// </summary>
      private SMLPushContext _CurrentPushContext;

      #region Working with a loop

      /// <summary>
      /// Flag if current read task is continue read
      /// </summary>
      public bool IsContinuousRead { get; private set; }

      /// <summary>
      /// Created on the first start and kept for later loops; a stop sets it to cut the loop's
      /// interval wait short.
      /// </summary>
      private AutoResetEvent _ContinuousReadEvent;

      /// <summary>
      /// Task of the latest loop, kept so a stop can wait for it; set to null after each stop.
      /// </summary>
      private Task _ContinuousReadTask;

      /// <summary>
      /// Counts the started loops; a loop whose number is no longer the latest leaves.
      /// </summary>
      private int _ContinuousReadLoopNo;

      #endregion
      #endregion

      #region Events

      #region SML Cosem Data Events

      /// <summary>
      /// Raised once per command after the request is built and once per command after the
      /// response, all events of one step sharing the same SML file; the null-conditional invoke
      /// makes a raise with no subscriber do nothing.
      /// </summary>
      public event EventHandler<CommandServiceEventArgs> CommandCosemDataEvent;

      protected void OnCommandCosemData(CommandServiceEventArgs e)
      {
         this.CommandCosemDataEvent?.Invoke(this, e);
      }

      #endregion

      #region SML Xml Data Events

      /// <summary>
      /// Raised with the XML text of request and response by the COSEM methods only when the
      /// ProtCreateXML setting is on, and by SendXmlRequest for every exchange.
      /// </summary>
      public event EventHandler<CommandServiceEventArgs> CommandXmlDataEvent;

      protected void OnCommandXmlData(CommandServiceEventArgs e)
      {
         this.CommandXmlDataEvent?.Invoke(this, e);
      }

      #endregion

      #region SML Response Data Events

      public event EventHandler<CommandServiceEventArgs> CommandResDataEvent;

      protected void OnCommandResData(CommandServiceEventArgs e)
      {
         this.CommandResDataEvent?.Invoke(this, e);
      }

      #endregion

      #region Push Message Data Events

      /// <summary>
      /// Raised for each push message received while reception runs; the event args carry only the
      /// received SML file.
      /// </summary>
      public event EventHandler<CommandServiceEventArgs> PushDataReceivedEvent;

      protected void OnPushDataReceived(CommandServiceEventArgs e)
      {
         this.PushDataReceivedEvent?.Invoke(this, e);
      }

      #endregion

      #endregion

      #region Constructors

      /// <summary>
      /// MEF calls this constructor and fills every parameter from exported parts; the services are
      /// only stored here, so ports are set up only when a request runs.
      /// </summary>
      [ImportingConstructor]
      public CommandService(IAppStatus appStatus, IMessageBoxService messageBoxService, ISMLCosemService cosemService, ISMLXmlService xmlService, ISMLClientService smlClientService, IIOTracer tracer, IDLT645ClientService dlt645Service)
      {
         _AppStatus = appStatus;
         _MessageBoxService = messageBoxService;
         _CosemService = cosemService;
         _XmlService = xmlService;
         _SmlClientService = smlClientService;
         _Tracer = tracer;
         _Dlt645Service = dlt645Service;

         _ISOLanguage = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();
      }

      #endregion

      #region SML Client

      /// <summary>
      ///    Returns the requested closed communication context
      /// </summary>
      /// <returns></returns>
      private SMLClientContext GetClientContext()
      {

         #region eLicensing

         // throw Exception if this is no Ralvenor device for non-licensed Instances
         CheckForLicenseOrRalvenorInterfaceEx();

         #endregion


         // The license check above runs first, so an unlicensed run fails before any port object
         // exists; a new context and a new physical I/O object are built for each request, so
         // setting changes apply to the next call.
         Ralvenor.Fennedor.Drivers.SML.Client.SMLClientContext result = new Ralvenor.Fennedor.Drivers.SML.Client.SMLClientContext();

         IPhysicalIO physicalIO = null;
         SMLTerminal17.Properties.Settings setting = SMLTerminal17.Properties.Settings.Default;
         // The channel is chosen by comparing the stored setting string with the enum name; COM
         // and USB ports use 8 data bits and no parity, and Ethernet connects as a client. For an
         // unmatched value PhysicalIO stays null, which only a licensed run can reach, because the
         // check above throws for such a value when unlicensed.
         if (setting.ComChannel == ComChannels.COMPort.ToString())
         {
            physicalIO = new SMLIOComPort(_Tracer);
            physicalIO.Setup(new SMLIOContextComPort()
            {
               PortName = setting.ComCOMPortname,
               Baudrate = setting.ComCOMBaudrate,
               DataBits = 8,
               Parity = Parity.None,
               ReceiveTimeout = setting.ComCOMTimeout
            });
         }
         else if (setting.ComChannel == ComChannels.USBPort.ToString())
         {
            physicalIO = new SMLIOUsbPort(_Tracer);
            physicalIO.Setup(new SMLIOContextUsbPort()
            {
               PortName = setting.ComUSBPortname,
               Baudrate = setting.ComUSBBaudrate,
               DataBits = 8,
               Parity = Parity.None,
               ReceiveTimeout = setting.ComUSBTimeout
            });
         }
         else if (setting.ComChannel == ComChannels.Ethernet.ToString())
         {
            physicalIO = new SMLIOEthernet(_Tracer);
            physicalIO.Setup(new SMLIOContextEthernet()
            {
               Server = setting.ComTcpAddress,
               Port = setting.ComTcpPort,
               ReceiveTimeout = setting.ComTcpTimeout,
               ServerMode = false
            });
         }

         // Identifiers and credentials are stored as hex strings in the settings and converted to
         // byte arrays here.
         result.ClientId = SMLUtilities.ToByteArray(setting.ProtClientIDHex);
         result.ServerId = SMLUtilities.ToByteArray(setting.ProtServerIDHex);
         result.Username = SMLUtilities.ToByteArray(setting.ProtUsernameHex);
         result.Password = SMLUtilities.ToByteArray(setting.ProtPasswordHex);
         result.AbortOnErrorCode = setting.ProtAbortOnErrorCode;
         result.PhysicalIO = physicalIO;
         // HDLC is flagged only when the device interface setting equals the OPT name; any other
         // interface leaves the flag false.
         result.IsHDLC = setting.DevInterface == DevInterfaces.OPT.ToString();


         return result;
      }

      /// <summary>
      ///    Starts the async read for selected commands
      /// </summary>
      /// <param name="commandList"></param>
      public async void CommandReadAsync(CosemCommand[] commandList)
      {
        // Fire-and-forget read for a UI caller: the request is built and reported synchronously,
        // then the response is awaited, so the caller gets control back at the first await.
        // Failures end in the Error status with the exception message and are not passed on.
        _AppStatus.UpdateStatus(AppStatus.States.Processing, SMLTerminal17.Properties.Resources.CommandTreeViewModel_StatusMsg_CosemRead);

         SMLCosemContext cosemContext = new SMLCosemContext();
         // XML is built when the setting asks for it or when the tracer is at debug level, but the
         // XML events below are raised only for the setting.
         cosemContext.CreateXML = SMLTerminal17.Properties.Settings.Default.ProtCreateXML || _Tracer.TraceLevel == IOTraceDataDefinition.Debug;
         cosemContext.AccessType = CosemAccessTypes.Read;

         try
         {
            cosemContext.ClientContext = GetClientContext();
            cosemContext.CosemCommandList = commandList;

            // The events below read RequestFile and XmlFromReqFile from the context after this
            // call, and the response step gets the same context.
            _CosemService.ProcessCosemRequest(cosemContext);
            foreach (var cmd in commandList)
            {
               this.OnCommandCosemData(new CommandServiceEventArgs()
               {
                  CosemCommand = cmd,
                  SMLFile = cosemContext.RequestFile,
                  CosemAccess = CosemAccessTypes.Read,
                  IsRequest = true
               });
            }

            // RunIdRange holds the RunId of the first and last command, e.g. RunIds 5, 6, 7 give
            // {5, 7}. With an empty commandList and the setting on, First() throws
            // InvalidOperationException, which the catch turns into the Error status.
            if (SMLTerminal17.Properties.Settings.Default.ProtCreateXML)
            {
               this.OnCommandXmlData(new CommandServiceEventArgs()
               {
                  XmlText = cosemContext.XmlFromReqFile,
                  SMLFile = cosemContext.RequestFile,
                  CosemAccess = CosemAccessTypes.Read,
                  IsRequest = true,
                  RunIdRange = new ulong[] { commandList.First().RunId, commandList.Last().RunId }
               });
            }

            // Awaited so the calling thread is free while the meter answers; the same response
            // file is attached to every command's event.
            var smlResponse = await _CosemService.ProcessCosemResponseAsync(cosemContext);
            foreach (var cmd in commandList)
            {
               this.OnCommandCosemData(new CommandServiceEventArgs()
               {
                  CosemCommand = cmd,
                  SMLFile = smlResponse,
                  CosemAccess = CosemAccessTypes.Read,
                  IsRequest = false
               });
            }


            if (SMLTerminal17.Properties.Settings.Default.ProtCreateXML)
            {
               this.OnCommandXmlData(new CommandServiceEventArgs()
               {
                  XmlText = cosemContext.XmlFromResFile,
                  SMLFile = smlResponse,
                  CosemAccess = CosemAccessTypes.Read,
                  IsRequest = false,
                  RunIdRange = new ulong[] { commandList.First().RunId, commandList.Last().RunId }
               });
            }

            // Ready with an empty message is set only after all events have been raised; an
            // exception in any subscriber skips it and ends in Error.
            _AppStatus.UpdateStatus(AppStatus.States.Ready, "");
         }
         catch (Exception ex)
         {
           _AppStatus.UpdateStatus(AppStatus.States.Error, ex.Message);
         }
      }

      /// <summary>
      ///    Starts the read for selected commands
      /// </summary>
      /// <param name="commandList"></param>
      public void CommandRead(CosemCommand[] commandList)
      {
         // Blocking twin of CommandReadAsync: same steps and events, but it waits for the response
         // with ProcessCosemResponse on the calling thread. The repeating read loop calls it from
         // its background task, so its events are raised on that thread.
         _AppStatus.UpdateStatus(AppStatus.States.Processing, SMLTerminal17.Properties.Resources.CommandTreeViewModel_StatusMsg_CosemRead);

         SMLCosemContext cosemContext = new SMLCosemContext();
         cosemContext.CreateXML = SMLTerminal17.Properties.Settings.Default.ProtCreateXML || _Tracer.TraceLevel == IOTraceDataDefinition.Debug;
         cosemContext.AccessType = CosemAccessTypes.Read;

         try
         {
            cosemContext.ClientContext = GetClientContext();
            cosemContext.CosemCommandList = commandList;

            _CosemService.ProcessCosemRequest(cosemContext);
            foreach (var cmd in commandList)
            {
               this.OnCommandCosemData(new CommandServiceEventArgs()
               {
                  CosemCommand = cmd,
                  SMLFile = cosemContext.RequestFile,
                  CosemAccess = CosemAccessTypes.Read,
                  IsRequest = true
               });
            }

            if (SMLTerminal17.Properties.Settings.Default.ProtCreateXML)
            {
               this.OnCommandXmlData(new CommandServiceEventArgs()
               {
                  XmlText = cosemContext.XmlFromReqFile,
                  SMLFile = cosemContext.RequestFile,
                  CosemAccess = CosemAccessTypes.Read,
                  IsRequest = true,
                  RunIdRange = new ulong[] { commandList.First().RunId, commandList.Last().RunId }
               });
            }

            var smlResponse = _CosemService.ProcessCosemResponse(cosemContext);
            foreach (var cmd in commandList)
            {
               this.OnCommandCosemData(new CommandServiceEventArgs()
               {
                  CosemCommand = cmd,
                  SMLFile = smlResponse,
                  CosemAccess = CosemAccessTypes.Read,
                  IsRequest = false
               });
            }

            if (SMLTerminal17.Properties.Settings.Default.ProtCreateXML)
            {
               this.OnCommandXmlData(new CommandServiceEventArgs()
               {
                  XmlText = cosemContext.XmlFromResFile,
                  SMLFile = smlResponse,
                  CosemAccess = CosemAccessTypes.Read,
                  IsRequest = false,
                  RunIdRange = new ulong[] { commandList.First().RunId, commandList.Last().RunId }
               });
            }

            _AppStatus.UpdateStatus(AppStatus.States.Ready, "");
         }
         catch (Exception ex)
         {
            _AppStatus.UpdateStatus(AppStatus.States.Error, ex.Message);
         }
      }

      /// <summary>
      /// Entry point for the UI that returns no task; the firmware update calls
      /// WriteSmlCommandsAsync directly so it can await the write.
      /// </summary>
      public async void CommandWriteAsync(CosemCommand[] commandList)
      {
         await WriteSmlCommandsAsync(commandList);
      }

      /// <summary>
      /// Same steps as the read, with Write access; unlike the read it reports the file returned by
      /// ProcessCosemRequest rather than the context's RequestFile. Exceptions are caught here and
      /// only set the Error status, so an awaiting caller sees the task complete normally after a
      /// failure.
      /// </summary>
      private async Task WriteSmlCommandsAsync(CosemCommand[] commandList)
      {
         _AppStatus.UpdateStatus(AppStatus.States.Processing, SMLTerminal17.Properties.Resources.CommandTreeViewModel_StatusMsg_CosemWrite);

         var cosemContext = new SMLCosemContext();
         cosemContext.CreateXML = SMLTerminal17.Properties.Settings.Default.ProtCreateXML || _Tracer.TraceLevel == IOTraceDataDefinition.Debug;
         cosemContext.AccessType = CosemAccessTypes.Write;

         try
         {
            cosemContext.ClientContext = GetClientContext();
            cosemContext.CosemCommandList = commandList;

            var smlRequest = _CosemService.ProcessCosemRequest(cosemContext);
            foreach (var cmd in commandList)
            {
               this.OnCommandCosemData(new CommandServiceEventArgs()
               {
                  CosemCommand = cmd,
                  SMLFile = smlRequest,
                  CosemAccess = CosemAccessTypes.Write,
                  IsRequest = true
               });
            }

            if (SMLTerminal17.Properties.Settings.Default.ProtCreateXML)
            {
               this.OnCommandXmlData(new CommandServiceEventArgs()
               {
                  XmlText = cosemContext.XmlFromReqFile,
                  SMLFile = smlRequest,
                  CosemAccess = CosemAccessTypes.Write,
                  IsRequest = true,
                  RunIdRange = new ulong[] { commandList.First().RunId, commandList.Last().RunId }
               });
            }

            var smlResponse = await _CosemService.ProcessCosemResponseAsync(cosemContext);
            foreach (var cmd in commandList)
            {
               this.OnCommandCosemData(new CommandServiceEventArgs()
               {
                  CosemCommand = cmd,
                  SMLFile = smlResponse,
                  CosemAccess = CosemAccessTypes.Write,
                  IsRequest = false
               });
            }

            if (SMLTerminal17.Properties.Settings.Default.ProtCreateXML)
            {
               this.OnCommandXmlData(new CommandServiceEventArgs()
               {
                  XmlText = cosemContext.XmlFromResFile,
                  SMLFile = smlResponse,
                  CosemAccess = CosemAccessTypes.Write,
                  IsRequest = false,
                  RunIdRange = new ulong[] { commandList.First().RunId, commandList.Last().RunId }
               });
            }

            _AppStatus.UpdateStatus(AppStatus.States.Ready, "");
         }
         catch (Exception ex)
         {
            _AppStatus.UpdateStatus(AppStatus.States.Error, ex.Message);
         }
      }

      /// <summary>
      ///    Starts the async action for selected commands
      /// </summary>
      /// <param name="commandList"></param>
      public async void CommandActionAsync(CosemCommand[] commandList, bool oldVersion)
      {
         // Same request, event, response, event order as the write; the request file reported is
         // the one ProcessCosemRequest returns.
         _AppStatus.UpdateStatus(AppStatus.States.Processing, SMLTerminal17.Properties.Resources.CommandTreeViewModel_StatusMsg_CosemAction);

         var cosemContext = new SMLCosemContext();
         cosemContext.CreateXML = SMLTerminal17.Properties.Settings.Default.ProtCreateXML || _Tracer.TraceLevel == IOTraceDataDefinition.Debug;
         // oldVersion selects the ActionOldVersion access type for building the request, while the
         // events below still report plain Action.
         cosemContext.AccessType = oldVersion ? CosemAccessTypes.ActionOldVersion : CosemAccessTypes.Action;
         try
         {
            cosemContext.ClientContext = GetClientContext();
            cosemContext.CosemCommandList = commandList;

            var smlRequest = _CosemService.ProcessCosemRequest(cosemContext);
            foreach (var cmd in commandList)
            {
               this.OnCommandCosemData(new CommandServiceEventArgs()
               {
                  CosemCommand = cmd,
                  SMLFile = smlRequest,
                  CosemAccess = CosemAccessTypes.Action,
                  IsRequest = true
               });
            }

            if (SMLTerminal17.Properties.Settings.Default.ProtCreateXML)
            {
               this.OnCommandXmlData(new CommandServiceEventArgs()
               {
                  XmlText = cosemContext.XmlFromReqFile,
                  SMLFile = smlRequest,
                  CosemAccess = CosemAccessTypes.Action,
                  IsRequest = true,
                  RunIdRange = new ulong[] { commandList.First().RunId, commandList.Last().RunId }
               });
            }

            var smlResponse = await _CosemService.ProcessCosemResponseAsync(cosemContext);
            foreach (var cmd in commandList)
            {
               this.OnCommandCosemData(new CommandServiceEventArgs()
               {
                  CosemCommand = cmd,
                  SMLFile = smlResponse,
                  CosemAccess = CosemAccessTypes.Action,
                  IsRequest = false
               });
            }

            if (SMLTerminal17.Properties.Settings.Default.ProtCreateXML)
            {
               this.OnCommandXmlData(new CommandServiceEventArgs()
               {
                  XmlText = cosemContext.XmlFromResFile,
                  SMLFile = smlResponse,
                  CosemAccess = CosemAccessTypes.Action,
                  IsRequest = false,
                  RunIdRange = new ulong[] { commandList.First().RunId, commandList.Last().RunId }
               });
            }

            _AppStatus.UpdateStatus(AppStatus.States.Ready, "");

         }
         catch (Exception ex)
         {
            _AppStatus.UpdateStatus(AppStatus.States.Error, ex.Message);
         }
      }

      /// <summary>
      /// Update Firmware
      /// </summary>
      /// <param name="upgradeFileFullPath"></param>
      /// <param name="interfaceType"></param>
      /// <returns></returns>
      public async Task CommandUpdateFirmware(string upgradeFileFullPath, FwUpdateInterfaceType interfaceType)
      {
         // Exceptions from any step are traced with their message and rethrown, so this caller,
         // unlike the plain read and write entries, sees the failure.
         try
         {
            // Assemble DLT645 Driver Context
            DLT645ClientContext driverContext = GetDlt645Context(interfaceType);

            // GetDlt645Context has already chosen the baud rate from the interface type; this
            // switch sets the protocol channel, and an undefined interface type throws before the
            // boot switch is written.
            switch (interfaceType)
            {
               case FwUpdateInterfaceType.OpticalHead:
                  driverContext.ProtSettings.ComChannel = ComChannelType.Optical;
                  break;
               case FwUpdateInterfaceType.RS485Intf:
                  driverContext.ProtSettings.ComChannel = ComChannelType.RS485;
                  break;
               default:
                  throw new ApplicationException($"Interface type not defined: {interfaceType}");
            }

            // Write Boot Switch with SML.104
            // Order matters: the meter is switched into boot mode over SML first, and DLT645 can
            // only talk to it after that.
            await this.WriteSmlCommandsAsync(new CosemCommand[] { GetBootSwitchCommand() });


            // Wait for initialization (Boot)
            // Update Firmware with DLT645

            await Task.Run(() =>
            {
               // Wait a few secunds depending on the boot time
               Thread.Sleep(CONST_FW_UPDATE_METER_REBOOT_TIME_MS);

               // Update Firmware with DLT645
               this._Dlt645Service.RunFirmwareUpdate(driverContext, upgradeFileFullPath);
            });
         }
         catch (Exception ex)
         {
            // The trace message names the source and carries the exception text; the bare throw
            // keeps the original stack trace.
            this._Tracer.Trace(this._Tracer.CreateMessage("SML Terminal", "Error in Firmware Update: " + ex.Message, Ralvenor.Fennedor.Drivers.Trace.IOTraceData.Directions.None));
            throw;
         }
      }


      /// <summary>
      /// Boot-Switch with SML.104
      /// </summary>
      /// <returns></returns>
      private static CosemCommand GetBootSwitchCommand()
      {
         CosemCommand cosemCommand;
         // Builds one command with a single writable attribute, id 2, holding one unsigned field
         // of size 1; the OBIS code, class id and value are fixed here and used as they stand.
         cosemCommand = new CosemCommand()
         {
            Obis = new byte[] { 0, 0, 99, 99, 100, 255 },
            ClassId = 1,
            Version = 0,
            Name = "BootSwitchCommand",
            Header = "Boot Switch Command",
            Attributes = new CosemAttribute[1],
         };
         cosemCommand.Attributes[0] = new CosemAttribute()
         {
            Id = 2,
            Header = "Value",
            IsMethod = false,
            Access = AccessTypes.rw,
            Fields = new CosemField[1]
         };
         cosemCommand.Attributes[0].Fields[0] = new CosemField()
         {
            Name = "Value",
            FieldType = SMLTypes.SMLTypeUnsigned,
            FieldSize = 1,
            Value = "90"
         };
         return cosemCommand;
      }

      /// <summary>
      /// DLT645 context for firmware DLT.645 Fw update
      /// </summary>
      /// <param name="interfaceType"></param>
      /// <returns></returns>
      private DLT645ClientContext GetDlt645Context(FwUpdateInterfaceType interfaceType)
      {
         SMLTerminal17.Properties.Settings setting = SMLTerminal17.Properties.Settings.Default;
         IPhysicalIO physicalIO = null;
         // The optical head runs at 19200 bps, every other interface type at 921600 bps; with even
         // parity these port settings differ from the SML client context, which uses the
         // configured baud rate and no parity.
         int bps = interfaceType == FwUpdateInterfaceType.OpticalHead ? 19200 : 921600;

         // Used only by the trace line below; it keeps this value only on the path that throws.
         string portName = "undef";
         if (setting.ComChannel == ComChannels.COMPort.ToString())
         {
            portName = setting.ComCOMPortname;
            physicalIO = new SMLIOComPort(_Tracer);
            physicalIO.Setup(new SMLIOContextComPort()
            {
               PortName = portName,
               Baudrate = bps,
               DataBits = 8,
               Parity = Parity.Even,
               ReceiveTimeout = setting.ComCOMTimeout
            });
         }
         else if (setting.ComChannel == ComChannels.USBPort.ToString())
         {
            portName = setting.ComUSBPortname;
            physicalIO = new SMLIOUsbPort(_Tracer);
            physicalIO.Setup(new SMLIOContextUsbPort()
            {
               PortName = portName,
               Baudrate = bps,
               DataBits = 8,
               Parity = Parity.Even,
               ReceiveTimeout = setting.ComUSBTimeout
            });
         }
         else
         {
            // Ethernet and any other channel setting are refused, so a firmware update needs a COM
            // or USB channel.
            throw new NotSupportedException();
         }
         this._Tracer.Trace(this._Tracer.CreateMessage("SML Terminal", $"DLT645 COM settings: {portName} {bps} bps", Ralvenor.Fennedor.Drivers.Trace.IOTraceData.Directions.None));
         // ProtSettings starts with defaults; CommandUpdateFirmware sets its channel afterwards.
         return new DLT645ClientContext()
         {
            ProtSettings = new ProtocolSettings(),
            PhysicalIO = physicalIO,
            Tracer = this._Tracer
         };
      }
      #endregion

      #region SML Push Message Service

      /// <summary>
      /// Push counterpart of GetClientContext: it passes the same license check, which looks at the
      /// request channel settings rather than the push ones, and reads the Push port settings. Only
      /// PhysicalIO is set on the returned context; no identifiers or credentials are filled in.
      /// </summary>
      private SMLClientContext GetClientContextPush()
      {

         #region eLicensing

         // throw Exception if this is no Ralvenor device for non-licensed Instances
         CheckForLicenseOrRalvenorInterfaceEx();

         #endregion


         Ralvenor.Fennedor.Drivers.SML.Client.SMLClientContext result = new Ralvenor.Fennedor.Drivers.SML.Client.SMLClientContext();

         IPhysicalIO physicalIO = null;
         SMLTerminal17.Properties.Settings setting = SMLTerminal17.Properties.Settings.Default;
         // COM and USB share the PushBaudrate and PushTimeout settings and differ only in the port
         // name.
         if (setting.PushComChannel == ComChannels.COMPort.ToString())
         {
            physicalIO = new SMLIOComPort(_Tracer);
            physicalIO.Setup(new SMLIOContextComPort()
            {
               PortName = setting.PushCOMPortname,
               Baudrate = setting.PushBaudrate,
               DataBits = 8,
               Parity = Parity.None,
               ReceiveTimeout = setting.PushTimeout
            });
         }
         else if (setting.PushComChannel == ComChannels.USBPort.ToString())
         {
            physicalIO = new SMLIOUsbPort(_Tracer);
            physicalIO.Setup(new SMLIOContextUsbPort()
            {
               PortName = setting.PushUSBPortname,
               Baudrate = setting.PushBaudrate,
               DataBits = 8,
               Parity = Parity.None,
               ReceiveTimeout = setting.PushTimeout
            });
         }
         else
         {
            // Currently no other communication channels implemented!!!
            throw new ApplicationException("Channel not supported!");

         }

         result.PhysicalIO = physicalIO;

         return result;
      }

      /// <summary>
      ///    Startet das Empfangen von Push-Nachrichten des Zählers
      /// </summary>
      /// <param name="parameter"></param>
      public void StartPushMessageReceiving(PushParameter parameter)
      {
         // Marked running before the setup; if the setup fails, the catch below sets it back.
         _AppStatus.UpdatePushStatus(AppStatus.ActiveStates.Running);

         // A fresh context is created on each start, replacing the previous one, and stays
         // assigned even when setup fails, so a later stop still finds it.
         _CurrentPushContext = new SMLPushContext();
         try
         {
            var clientContext = GetClientContextPush();

            _CurrentPushContext.PhysicalIO = clientContext.PhysicalIO;

            // Subscribing before reception starts lets messages from the first moment reach the
            // handler; both StopPushMessageReceiving and the handler's end path unsubscribe it.
            _CurrentPushContext.PushMessageReceivedEvent += this.PushMessageReceivedHandler;
            _SmlClientService.StartReceivingPushMessages(_CurrentPushContext);
         }
         catch (Exception ex)
         {
            // StopReceivingPushMessages is called even when the failure came before
            // StartReceivingPushMessages ran.
            _SmlClientService.StopReceivingPushMessages();
            _AppStatus.UpdatePushStatus(AppStatus.ActiveStates.Idle);

            _AppStatus.UpdateStatus(AppStatus.States.Error, ex.Message);
         }
      }

      /// <summary>
      ///    Handler für eingehende Push Nachrichten vom Service
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void PushMessageReceivedHandler(object sender, SMLPushMessageEventArgs e)
      {
         // IsRunning false signals that reception has ended; the handler then unsubscribes itself,
         // stops the service, sets the push status to Idle and shows the event's message as an
         // error.
         if (e.IsRunning)
         {
            this.OnPushDataReceived(new CommandServiceEventArgs()
            {
               SMLFile = e.Received
            });
         }
         else
         {
            _CurrentPushContext.PushMessageReceivedEvent -= this.PushMessageReceivedHandler;
            _SmlClientService.StopReceivingPushMessages();
           _AppStatus.UpdatePushStatus(AppStatus.ActiveStates.Idle);

           _AppStatus.UpdateStatus(AppStatus.States.Error, e.Message);
         }
      }

      /// <summary>
      ///    Stoppt das Empfangen von Push-Nachrichten des Zählers
      /// </summary>
      public void StopPushMessageReceiving()
      {
         // Returns quietly only when no start has ever happened; after an earlier stop the context
         // is still set, so a second stop unsubscribes and stops again.
         if (_CurrentPushContext == null)
         {
            return;
         }
         _CurrentPushContext.PushMessageReceivedEvent -= this.PushMessageReceivedHandler;
         _SmlClientService.StopReceivingPushMessages();
        _AppStatus.UpdatePushStatus(AppStatus.ActiveStates.Idle);
      }

      #endregion

      #region SML XML

      /// <summary>
      ///    Sendet ein eingegebenen XML Dokument
      /// </summary>
      /// <param name="xmlRequestText"></param>
      public async void SendXmlRequest(string xmlRequestText)
      {
        _AppStatus.UpdateStatus(AppStatus.States.Processing, SMLTerminal17.Properties.Resources.CommandXmlViewModel_StatusMsg_ProcessXmlRequest);

         try
         {
            SML104XmlContext xmlContext = new SML104XmlContext();
            xmlContext.ClientContext = GetClientContext();
            xmlContext.XmlSourceText = xmlRequestText;

            // The events read XmlRequestText and later XmlResponseText from the same context after
            // each step.
            var request = _XmlService.ProcessXmlRequest(xmlContext);
            // RunIdRange takes the CommonId of the first and last SML message of the request, e.g.
            // three messages with ids 10, 11, 12 give {10, 12}; an item that is not an
            // SMLDataReqResBase, or an empty message list, throws and ends in the Error status.
            var commandArgs = new CommandServiceEventArgs()
            {
               XmlText = xmlContext.XmlRequestText,
               SMLFile = request,
               IsRequest = true,
               RunIdRange = new ulong[] { ((SMLDataReqResBase)request.SmlMessage[0].Item).CommonId, ((SMLDataReqResBase)request.SmlMessage[request.SmlMessage.Length - 1].Item).CommonId }
            };
            this.OnCommandXmlData(commandArgs);
            var response = await _XmlService.ProcessXmlResponseAsync(xmlContext);
            // The response event reuses the request's id range, so both events of one exchange
            // carry the same pair.
            commandArgs = new CommandServiceEventArgs()
            {
               XmlText = xmlContext.XmlResponseText,
               SMLFile = response,
               IsRequest = false,
               RunIdRange = new ulong[] { ((SMLDataReqResBase)request.SmlMessage[0].Item).CommonId, ((SMLDataReqResBase)request.SmlMessage[request.SmlMessage.Length - 1].Item).CommonId }
            };
            this.OnCommandXmlData(commandArgs);

           _AppStatus.UpdateStatus(AppStatus.States.Ready, "");
         }
         catch (Exception ex)
         {
           _AppStatus.UpdateStatus(AppStatus.States.Error, ex.Message);
         }
      }
      #endregion

      #region Continuous Read

      /// <summary>
      /// Start Continuous Read
      /// </summary>
      /// <param name="commandList"></param>
      public void ContinuousReadTaskStart(CosemCommand[] commandList)
      {
        // Starting while a loop still runs is allowed: the new loop number makes the old loop
        // leave at its next check, and the old task is no longer tracked.
        _AppStatus.UpdateContinuousReadStatus(AppStatus.ActiveStates.Running);

         if (_ContinuousReadEvent == null)
         {
            _ContinuousReadEvent = new AutoResetEvent(false);
         }
         // Reset clears a Set left from the last stop that no loop consumed; without it the first
         // interval wait of the new loop would return at once.
         this._ContinuousReadEvent.Reset();
         // The flag must be true before the task starts, because the loop checks it first and
         // would end at once otherwise.
         this.IsContinuousRead = true;
         this._ContinuousReadTask = this.ContinuousReadTask(commandList);
      }

      /// <summary>
      /// Stop Continuous Read
      /// </summary>
      public void ContinuousReadTaskStop()
      {
         // Clearing the flag first means a loop woken by the Set below sees it and leaves instead
         // of reading again.
         this.IsContinuousRead = false;
         if (this._ContinuousReadEvent != null)
         {
            this._ContinuousReadEvent.Set();
         }

         // wait a few secunds after aborting longterm read
         if (this._ContinuousReadTask != null && this._ContinuousReadTask.Status == TaskStatus.Running)
         {
            // Waits at most one interval for the loop to end, and only while the task is Running;
            // if the current read takes longer, the method returns before the loop ends.
            this._ContinuousReadTask.Wait(Settings.Default.AppContinuousReadIntervalMs);
         }
         this._ContinuousReadTask = null;
        _AppStatus.UpdateContinuousReadStatus(AppStatus.ActiveStates.Idle);
      }

      public Task ContinuousReadTask(CosemCommand[] commandList)
      {
         // Each call takes a new loop number, e.g. the third start gives loopNo 3; an earlier loop
         // then holds a number that no longer matches.
         int loopNo = ++this._ContinuousReadLoopNo;
         return Task.Run(() =>
         {
            // The flag is checked once per cycle, so a read already under way always finishes
            // before the loop stops. A loop that a later start replaced stops the same way.
            while (this.IsContinuousRead && loopNo == this._ContinuousReadLoopNo)
            {
               // The tracer's TicksMS is read before the read so the interval counts from the
               // start of each cycle.
               var start = _Tracer.TicksMS;
               // CommandRead handles its own errors inside its try; this catch covers anything
               // thrown outside it, so one bad cycle does not end the loop.
               try
               {
                  this.CommandRead(commandList);
               }
               catch { /* ignore exceptions of Task.Run */ }

               // The wait keeps a fixed period from cycle start: with a 1000 ms interval, a read
               // taking 300 ms waits 700 ms, and a read taking 1200 ms gives -200, so the next
               // read starts at once.
               var waitms = start + Settings.Default.AppContinuousReadIntervalMs - _Tracer.TicksMS;

               if (waitms > 0)
               {
                  // WaitOne returns early when a stop sets the event, after which the loop
                  // condition ends the loop.
                  _ContinuousReadEvent.WaitOne((int)waitms);
               }
            }
         });
      }
      #endregion


      #region eLicensing

      /// <summary>
      /// Returns at once for a licensed installation; otherwise the configured request channel must
      /// be a port that LicenseChecker accepts as a device, or an ApplicationException with the
      /// localized message is thrown.
      /// </summary>
      private static void CheckForLicenseOrRalvenorInterfaceEx()
      {
         // if this dongle has a license, access to all COMs and Ethernet is granted
         if (Helpers.LicenseChecker.Instance.IsLicensed) return;


         // not a licensed dongle. Now check whether this is a Ralvenor device
         bool isRalvenor = false;

         // Only ComChannel and its port name are checked, for every caller including the push
         // context.
         var setting = SMLTerminal17.Properties.Settings.Default;

         // check whether the communication port is a Ralvenor dongle
         if (setting.ComChannel == ComChannels.COMPort.ToString())
         {
            isRalvenor = Helpers.LicenseChecker.Instance.CheckIsRalvenorComDevice(setting.ComCOMPortname);
         }

         // check whether the communication port is a Ralvenor device
         else if (setting.ComChannel == ComChannels.USBPort.ToString())
         {
            isRalvenor = Helpers.LicenseChecker.Instance.CheckIsRalvenorUsbDevice(setting.ComUSBPortname);
         }

         // not allowed for Ethernet
         else if (setting.ComChannel == ComChannels.Ethernet.ToString())
         {
            // Ethernet is never allowed without a license; any channel value not matched above is
            // refused the same way, since isRalvenor stays false.
            isRalvenor = false;
         }

         if (!isRalvenor) throw new ApplicationException(SMLTerminal17.Properties.Resources.AppLicense_NotARalvenorInterface);

         /*
          * passed all tests, a Ralvenor dongle is connected
          */
      }

      #endregion
   }
}
