/*
 * Holds one tree of COSEM command groups loaded from a command file and decides which read, write
 * and action operations the shared menu may offer for the current selection. LoadCommandFile gets
 * the groups from the COSEM service, and InitCommandGroups links every node to its parent and
 * sends every node's selection event to SelectionChangedHandler. That handler stores the selected
 * node, derives the Can* flags from the attributes' access types and, when this tree is the
 * selected one, publishes them to the menu. Each command resolves the stored node to a command or
 * a group, validates the field values and passes arrays of commands to the command service.
 * Continuous-read state is read from the command service rather than kept here.
 */
namespace SMLTerminal17.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Caliburn.Micro;
    using Messages;
    using Models;
    using Interfaces;
    using Properties;
    using Ralvenor.Fennedor.Drivers.SML.Cosem.Interfaces;
    using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;

    /// <summary>
    /// NonShared makes each import build a new instance, so each tree has its own selection and
    /// flags while the static counter gives each a different default header.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(CommandTreeViewModel))]
    public class CommandTreeViewModel : AppBaseViewModel,
        IHandle<AppMenuMessage>,
        IHandle<AppStatusMessage>
    {
        #region Private Variables

        private IMessageBoxService _MessageBoxService;
        private IMainMenu _MenuService;
        private IEventAggregator _EventAggregator;
        private ICommandService _CommandService;
        private ISMLCosemService _CosemService;
        private static int _InstanceCount;
        private string _Header;
        private bool _IsInUse;
        private bool _IsSelected;
        /// <summary>
        /// Only used to build the numeric suffix of Header.
        /// </summary>
        private int _ListNo;
        private CosemCommandGroup[] _CommandGroups;
        /// <summary>
        /// The node last reported by a selection event: a group, command, attribute, field,
        /// validation or null. Every command method works out its target from this one reference.
        /// </summary>
        private CosemCmdBase _SelectedTreeItem;

        /// <summary>
        /// These seven flags are always recomputed together by SelectionChangedHandler, which first
        /// clears all of them and then sets only those the selection supports.
        /// </summary>
        private bool _CanCommCommandRead;
        private bool _CanCommCommandWrite;
        private bool _CanCommCommandAction;
        private bool _CanCommCommandReadGrp;
        private bool _CanCommCommandWriteGrp;
        private bool _CanCommCommandActionGrp;
        private bool _CanCopyCommandName;

        #endregion Private Variables

        #region Constructor

        [ImportingConstructor]
        public CommandTreeViewModel(IAppStatus appStatus, IMessageBoxService messageBoxService,
                                    ICommandService commandService, ISMLCosemService cosemService,
                                    IEventAggregator eventAggregator, IMainMenu menuService) : base(appStatus)
        {
            _MessageBoxService = messageBoxService;
            _CommandService = commandService;
            _CosemService = cosemService;
            _MenuService = menuService;
            _EventAggregator = eventAggregator;
            // _InstanceCount counts instances across all trees, so each new view gets a distinct default
            // header. Header appends " (ListNo+1)". ListNo is still 0 here, so the first instance
            // reads "test 0 (1)".
            Header = "test " + _InstanceCount.ToString();
            _InstanceCount++;
            // Subscribing routes AppStatusMessage and AppMenuMessage to the two Handle methods
            // below.
            _EventAggregator.Subscribe(this);
        }

        #endregion Constructor

        #region IHandle members

        /// <summary>
        /// The message content is not used. Any status change re-runs the handler for the current
        /// node, so the flags follow IsAppReadyForProcessing and the continuous-read state.
        /// </summary>
        public void Handle(AppStatusMessage message)
        {
            SelectionChangedHandler(_SelectedTreeItem, new EventArgs());
        }

        public void Handle(AppMenuMessage message)
        {
            // Menu and toolbar act on the selected tree only, whose flags they show.
            if (!IsSelected)
                return;
            // Each menu event calls the same public method the view binds to. An event not listed
            // here does nothing.
            if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandRead)
            {
                CommCommandRead();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandWrite)
            {
                CommCommandWrite();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandAction)
            {
                CommCommandAction();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandReadGrp)
            {
                CommCommandReadGrp();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandWriteGrp)
            {
                CommCommandWriteGrp();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandActionGrp)
            {
                CommCommandActionGrp();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandContReadStart)
            {
                ContinuousReadStart();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandContReadStop)
            {
                ContinuousReadStop();
            }
        }
        #endregion IHandle members

        #region Properties

        /// <summary>
        /// The suffix is added when the value is set, so the getter returns the decorated text. For
        /// example, with ListNo 2, setting "Meter" stores "Meter (3)". A later ListNo change does
        /// not alter Header until it is set again.
        /// </summary>
        public string Header
        {
            get { return _Header; }
            set
            {
                _Header = value +
                        " (" + (ListNo + 1).ToString() + ")";
                NotifyOfPropertyChange(() => Header);
            }
        }

        public bool IsInUse
        {
            get { return _IsInUse; }
            set
            {
                _IsInUse = value;
                NotifyOfPropertyChange(() => IsInUse);
            }
        }

        /// <summary>
        /// Re-running the handler on every change makes a tree that has just been selected publish
        /// its flags to the shared menu. A tree that has just been deselected recomputes its flags
        /// but does not publish them.
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
                SelectionChangedHandler(_SelectedTreeItem, new EventArgs());
            }
        }

        public int ListNo
        {
            get { return _ListNo; }
            set
            {
                _ListNo = value;
                NotifyOfPropertyChange(() => ListNo);
            }
        }

        /// <summary>
        /// Any exception from reading or wiring the file is shown in an error box instead of being
        /// rethrown. IsInUse is then not set to true.
        /// </summary>
        public void LoadCommandFile(string filePathName)
        {
            try
            {
                var result = _CosemService.GetCosemCmdListFile(filePathName);
                Header = result.Header;
                InitCommandGroups(result.CosemCommandGroups);
                NotifyOfPropertyChange(()=>CommandGroups);
                // The selection is cleared because the old item belongs to the previous tree; the
                // handler recomputes the menu flags.
                SelectionChangedHandler(null, EventArgs.Empty);
                IsInUse = true;
            }
            catch (Exception ex)
            {
                _MessageBoxService.ShowErrorBox(ex.Message, "Load command file");
            }
        }

        /// <summary>
        /// Clearing the groups and then the selection leaves every Can* flag false.
        /// </summary>
        public void UnloadCommandFile()
        {
            CommandGroups = null;
            SelectionChangedHandler(null, EventArgs.Empty);
            IsInUse = false;
        }

        /// <summary>
        /// Walks group, command, attribute, field and validation in that order. At each level it
        /// sets Parent, which GetCommandFromSelected and CopyCommandName climb, and subscribes
        /// SelectionChangedEvent to the handler. Groups get a null parent, which ends any climb at
        /// the top of the tree.
        /// </summary>
        private void InitCommandGroups(CosemCommandGroup[] groupList)
        {
            foreach (var group in groupList)
            {
                group.SelectionChangedEvent += SelectionChangedHandler;
                group.Parent = null;
                foreach (var command in group.CosemCommands)
                {
                    // The command prepares its own available commands before it is linked into the
                    // tree.
                    command.SetAvailableCommands();
                    command.Parent = group;
                    command.SelectionChangedEvent += SelectionChangedHandler;
                    foreach (var attribute in command.Attributes)
                    {
                        for (int i = 0; i < attribute.Fields.Length; i++)
                        {
                            // Each field is replaced in the array by its editable form before
                            // anything is wired, so the parent links and events attach to the
                            // object the tree keeps.
                            attribute.Fields[i] = CosemFieldEditable.Create(attribute.Fields[i]);
                            foreach (var validation in attribute.Fields[i].Validations)
                            {
                                validation.SelectionChangedEvent += SelectionChangedHandler;
                                // A validation's parent is its field, so a validation is three
                                // Parent steps below its command.
                                validation.Parent = attribute.Fields[i];
                            }
                            attribute.Fields[i].SelectionChangedEvent += SelectionChangedHandler;
                            attribute.Fields[i].Parent = attribute;
                        }
                        attribute.SelectionChangedEvent += SelectionChangedHandler;
                        attribute.Parent = command;
                    }
                }
            }
            // The groups are published only after wiring, so the view binds to a fully linked
            // tree.
            CommandGroups = groupList;
        }

        public CosemCommandGroup[] CommandGroups
        {
            get { return _CommandGroups; }
            set
            {
                _CommandGroups = value;
                NotifyOfPropertyChange(() => CommandGroups);
            }
        }

        #endregion Properties

        #region Selection changed handler

        /// <summary>
        /// The sender becomes the selection. A null sender, or one that is not a CosemCmdBase,
        /// clears it. While the app is not ready, or a continuous read is running, every flag stays
        /// false.
        /// </summary>
        private void SelectionChangedHandler(Object sender, EventArgs e)
        {
            _SelectedTreeItem = sender as CosemCmdBase;
            CanCommCommandRead = false;
            CanCommCommandWrite = false;
            CanCommCommandAction = false;
            CanCommCommandReadGrp = false;
            CanCommCommandWriteGrp = false;
            CanCommCommandActionGrp = false;
            CanCopyCommandName = false;
            if (_AppStatus.IsAppReadyForProcessing && !_CommandService.IsContinuousRead)
            {
                // A group node yields group flags only. Any node below a group yields command
                // flags only, so the two sets are never enabled at the same time.
                CosemCommandGroup grp = GetGroupFromSelected();
                if (grp != null)
                {
                    foreach (var command in grp.CosemCommands)
                    {
                        foreach (var attribute in command.Attributes)
                        {
                            // Access maps as follows: r enables read, rw enables read and write, w
                            // enables write, x enables action. For example, a group whose commands
                            // have one r and one x attribute gets ReadGrp and ActionGrp but not
                            // WriteGrp.
                            if (attribute.Access == AccessTypes.r)
                            {
                                CanCommCommandReadGrp = true;
                            }
                            else if (attribute.Access == AccessTypes.rw)
                            {
                                CanCommCommandReadGrp = true;
                                CanCommCommandWriteGrp = true;
                            }
                            else if (attribute.Access == AccessTypes.w)
                            {
                                CanCommCommandWriteGrp = true;
                            }
                            else if (attribute.Access == AccessTypes.x)
                            {
                                CanCommCommandActionGrp = true;
                            }
                        }
                    }
                }
                else
                {
                    CosemCommand cmd = GetCommandFromSelected();
                    if (cmd != null)
                    {
                        // Copying the name needs only a resolvable command, whatever its
                        // attributes are.
                        CanCopyCommandName = true;
                        foreach (var attribute in cmd.Attributes)
                        {
                            if (attribute.Access == AccessTypes.r)
                            {
                                CanCommCommandRead = true;
                            }
                            else if (attribute.Access == AccessTypes.rw)
                            {
                                CanCommCommandRead = true;
                                CanCommCommandWrite = true;
                            }
                            else if (attribute.Access == AccessTypes.w)
                            {
                                CanCommCommandWrite = true;
                            }
                            else if (attribute.Access == AccessTypes.x)
                            {
                                // This is assigned rather than combined, but the expression
                                // depends only on the selected node. Action is therefore enabled
                                // when the command has an x attribute and the selected node itself
                                // is a method attribute.
                                CanCommCommandAction = _SelectedTreeItem is CosemAttribute && 
                                    ((CosemAttribute)_SelectedTreeItem).IsMethod;
                            }
                        }
                    }
                }
            }

            // call the event aggregator to update the coomand button states
            if (IsSelected)
            {
                // The array is positional: read, write and action, then the three group flags,
                // then continuous start and stop.
                _EventAggregator.PublishOnUIThread(
                        new AppMenuRefreshMessage()
                        {
                            RefreshEvent = AppMenuRefreshMessage.RefreshEvents.CommunicationMenu,
                            CanExecutes = new bool[] { CanCommCommandRead, CanCommCommandWrite, CanCommCommandAction, 
                                CanCommCommandReadGrp, CanCommCommandWriteGrp, CanCommCommandActionGrp, 
                                CanContinuousReadStart, CanContinuousReadStop }
                        });
            }
        }

        #endregion Selection changed handler

        #region Commands
        /// <summary>
        /// Only a selected group node counts. Nodes below a group return null, so group operations
        /// need the group itself selected.
        /// </summary>
        private CosemCommandGroup GetGroupFromSelected()
        {
            if (_SelectedTreeItem == null)
            {
                return null;
            }
            CosemCommandGroup grp = null;
            if (_SelectedTreeItem is CosemCommandGroup)
            {
                grp = (CosemCommandGroup)_SelectedTreeItem;
            }
            return grp;
        }

        /// <summary>
        /// Climbs a fixed number of Parent steps for each node type, which depends on the links set
        /// in InitCommandGroups. For example, a field is two steps below its command. A group or an
        /// unknown type returns null.
        /// </summary>
        private CosemCommand GetCommandFromSelected()
        {
            if (_SelectedTreeItem == null)
            {
                return null;
            }
            if (_SelectedTreeItem is CosemCommand)
            {
                return (CosemCommand)_SelectedTreeItem;
            }
            if (_SelectedTreeItem is CosemAttribute)
            {
                return (CosemCommand)_SelectedTreeItem.Parent;
            }
            if (_SelectedTreeItem is CosemField)
            {
                return (CosemCommand)_SelectedTreeItem.Parent.Parent;
            }
            if (_SelectedTreeItem is CosemValidation)
            {
                return (CosemCommand)_SelectedTreeItem.Parent.Parent.Parent;
            }
            return null;
        }

        /// <summary>
        /// Only fields of w or rw attributes are checked. An empty or null string from Validate
        /// means the field is valid. The first error is shown and stops the check.
        /// </summary>
        private bool ValidateAttributeForWrite(CosemAttribute[] attributes, string title)
        {
            foreach (var attr in attributes)
            {
                if (attr.Access == AccessTypes.w || attr.Access == AccessTypes.rw)
                {
                    foreach (var field in attr.Fields)
                    {
                        var error = _CosemService.Validate(field.Validation, field.FieldType,
                            field.Value, field.Validations);
                        if (!string.IsNullOrEmpty(error))
                        {
                            _MessageBoxService.ShowInformationBox(error, title);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Every field of the method attribute is checked, whatever its access type. The first
        /// error is shown and stops the check.
        /// </summary>
        private bool ValidateAttributeForAction(CosemAttribute methodAttribute, string title)
        {
            foreach (var field in methodAttribute.Fields)
            {
                string error = _CosemService.Validate(field.Validation, field.FieldType,
                        field.Value, field.Validations);
                if (!string.IsNullOrEmpty(error))
                {
                    _MessageBoxService.ShowInformationBox(error, title);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The F-key entry points check the same flag the menu uses, so a shortcut cannot run an
        /// operation the menu shows as disabled.
        /// </summary>
        public void CommCommandF3()
        {
            if (CanCommCommandRead)
            {
                CommCommandRead();
            }
        }

        /// <summary>
        /// This method does not check the flag itself. It runs for any resolvable command,
        /// including one reached through an attribute, field or validation node.
        /// </summary>
        public void CommCommandRead()
        {
            CosemCommand cmd = GetCommandFromSelected();
            if (cmd != null)
            {
                _CommandService.CommandReadAsync(new CosemCommand[] { cmd });
            }
        }

        /// <summary>
        /// CanContinuousReadStart is derived from this flag, so the continuous-read properties are
        /// announced again as well.
        /// </summary>
        public bool CanCommCommandRead
        {
            get { return _CanCommCommandRead; }
            set
            {
                _CanCommCommandRead = value;
                NotifyOfPropertyChange(() => CanCommCommandRead);
                NotifyOfPropertyChange(() => CanContinuousReadStart);
                NotifyOfPropertyChange(() => CanContinuousReadStop);
            }
        }

        public void CommCommandF4()
        {
            if (CanCommCommandWrite)
            {
                CommCommandWrite();
            }
        }

        public void CommCommandWrite()
        {
            CosemCommand cmd = GetCommandFromSelected();
            // Validation runs before the async call. A failed field shows one message box, and
            // nothing is sent.
            if (cmd != null && ValidateAttributeForWrite(cmd.Attributes, Resources.CommandTreeViewModel_ValidationErrorWrite))
            {
                _CommandService.CommandWriteAsync(new CosemCommand[] { cmd });
            }
        }

        public bool CanCommCommandWrite
        {
            get { return _CanCommCommandWrite; }
            set
            {
                _CanCommCommandWrite = value;
                NotifyOfPropertyChange(() => CanCommCommandWrite);
            }
        }

        public void CommCommandF5()
        {
            if (CanCommCommandAction)
            {
                CommCommandAction();
            }
        }

        public void CommCommandAction()
        {
            CosemCommand cmd = GetCommandFromSelected();
            if (cmd == null)
                return;
            // The selected node is stored on the command before the method check, so a node that
            // is not an attribute stores null there.
            CosemAttribute ca = _SelectedTreeItem as CosemAttribute;
            cmd.SelectMethodAttribute = ca;
            if (ca == null || !ca.IsMethod)
                return;
            if (cmd != null && 
                ValidateAttributeForAction(ca, Resources.CommandTreeViewModel_ValidationErrorAction))
            {
                // The ProtMethodCallOld setting is passed to the command service unchanged.
                _CommandService.CommandActionAsync(new CosemCommand[] { cmd }, 
                    Settings.Default.ProtMethodCallOld);
            }
        }

        public bool CanCommCommandAction
        {
            get { return _CanCommCommandAction; }
            set
            {
                _CanCommCommandAction = value;
                NotifyOfPropertyChange(() => CanCommCommandAction);
            }
        }

        public void CommCommandF6()
        {
            if (CanCommCommandReadGrp)
            {
                CommCommandReadGrp();
            }
        }

        public void CommCommandReadGrp()
        {
            CosemCommandGroup grp = GetGroupFromSelected();
            if (grp != null)
            {
                // Keeps commands with at least one r or rw attribute and skips commands that are
                // only writable or only actions. If none are left, no read is sent.
                CosemCommand[] cmds = grp.CosemCommands.Where(r =>
                        r.Attributes.FirstOrDefault(a =>
                            a.Access == AccessTypes.r ||
                            a.Access == AccessTypes.rw) != null).ToArray();
                if (cmds != null && cmds.Length != 0)
                {
                    _CommandService.CommandReadAsync(cmds);
                }
            }
        }

        public bool CanCommCommandReadGrp
        {
            get { return _CanCommCommandReadGrp; }
            set
            {
                _CanCommCommandReadGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandReadGrp);
            }
        }

        public void CommCommandF7()
        {
            if (CanCommCommandWriteGrp)
            {
                CommCommandWriteGrp();
            }
        }

        public void CommCommandWriteGrp()
        {
            CosemCommandGroup grp = GetGroupFromSelected();
            if (grp != null)
            {
                // Keeps commands with at least one w or rw attribute.
                CosemCommand[] cmds = grp.CosemCommands.Where(r =>
                        r.Attributes.FirstOrDefault(a =>
                            a.Access == AccessTypes.w ||
                            a.Access == AccessTypes.rw) != null).ToArray();
                // Every kept command is validated before anything is sent. One invalid field
                // cancels the whole group write.
                bool err = false;
                foreach (var cmd in cmds)
                {
                    if (!ValidateAttributeForWrite(cmd.Attributes, Resources.CommandTreeViewModel_ValidationErrorWrite))
                    {
                        err = true;
                        break;
                    }
                }
                if (!err)
                {
                    _CommandService.CommandWriteAsync(cmds);
                }
            }
        }

        public bool CanCommCommandWriteGrp
        {
            get { return _CanCommCommandWriteGrp; }
            set
            {
                _CanCommCommandWriteGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandWriteGrp);
            }
        }

        public void CommCommandF8()
        {
            if (CanCommCommandActionGrp)
            {
                CommCommandActionGrp();
            }
        }

        public void CommCommandActionGrp()
        {
            CosemCommandGroup grp = GetGroupFromSelected();
            if (grp != null)
            {
                // Keeps commands with at least one x attribute. Each such attribute then becomes a
                // separate entry in the request.
                CosemCommand[] cmds = grp.CosemCommands.Where(r =>
                        r.Attributes.FirstOrDefault(a =>
                            a.Access == AccessTypes.x) != null).ToArray();
                bool err = false;
                List<CosemCommand> acmds = new List<CosemCommand>();
                foreach (var cmd in cmds)
                {
                    foreach (var ca in cmd.Attributes)
                    {
                        if (ca.Access == AccessTypes.x)
                        {
                            // Each x attribute is selected on the shared command and copied
                            // immediately. For example, a command with two x attributes produces
                            // two copies, each with a different selected method.
                            cmd.SelectMethodAttribute = ca;
                            if (!ValidateAttributeForAction(ca, Resources.CommandTreeViewModel_ValidationErrorAction))
                            {
                                err = true;
                                break;
                            }
                            else
                            {
                                // We create here a copy to make sure the
                                // curl values are not overwritten when executing async
                                acmds.Add(CosemCommand.DeepCopy(cmd));
                            }
                        }
                    }
                    // The inner break leaves only the attribute loop, so this check stops the
                    // command loop as well. If any validation fails, no action is sent.
                    if (err)
                    {
                        break;
                    }
                }
                if (!err)
                {
                    _CommandService.CommandActionAsync(acmds.ToArray(), Settings.Default.ProtMethodCallOld);
                }
            }
        }

        public bool CanCommCommandActionGrp
        {
            get { return _CanCommCommandActionGrp; }
            set
            {
                _CanCommCommandActionGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandActionGrp);
            }
        }

        /// <summary>
        /// Starts the continuous read for the command that the selection resolves to, without
        /// checking CanContinuousReadStart. The flags stay as they were until the next status
        /// message or selection event re-runs the handler.
        /// </summary>
        public void ContinuousReadStart()
        {
            CosemCommand cmd = GetCommandFromSelected();
            NotifyOfPropertyChange(() => CanContinuousReadStart);
            NotifyOfPropertyChange(() => CanContinuousReadStop);
            if (cmd != null)
            {
                _CommandService.ContinuousReadTaskStart(new CosemCommand[] { cmd });
            }
        }

        /// <summary>
        /// Computed on each read from the service state and the read flag, with no backing field.
        /// </summary>
        public bool CanContinuousReadStart
        {
            get { return !_CommandService.IsContinuousRead && CanCommCommandRead; }
        }

        /// <summary>
        /// Once the task has stopped, re-running the handler re-enables the flags that stayed
        /// cleared during the continuous read and publishes them if this tree is selected.
        /// </summary>
        public void ContinuousReadStop()
        {
            _CommandService.ContinuousReadTaskStop();
            SelectionChangedHandler(_SelectedTreeItem, new EventArgs());
            NotifyOfPropertyChange(() => CanContinuousReadStart);
            NotifyOfPropertyChange(() => CanContinuousReadStop);
        }

        public bool CanContinuousReadStop
        {
            get { return _CommandService.IsContinuousRead; }
        }

        /// <summary>
        /// Climbs parents until it reaches a command and copies "Group.Command", for example "G.C".
        /// A selected group has no command above it, so the loop stops at the group and nothing is
        /// copied.
        /// </summary>
        public void CopyCommandName()
        {
            CosemCmdBase cmd = _SelectedTreeItem;
            while (!(cmd is CosemCommand) && cmd.Parent != null)
            {
                cmd = cmd.Parent;
            }
            if (cmd is CosemCommand)
            {
                System.Windows.Clipboard.SetText(((CosemCommandGroup)((CosemCommand)cmd).Parent).Name + "." + ((CosemCommand)cmd).Name);
            }
        }

        public bool CanCopyCommandName
        {
            get { return _CanCopyCommandName; }
            set
            {
                _CanCopyCommandName = value;
                NotifyOfPropertyChange(() => CanCopyCommandName);
            }
        }

        #endregion Commands
    }
}
