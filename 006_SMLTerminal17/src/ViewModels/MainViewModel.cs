/*
 * Main screen view model that keeps a fixed number of command-tree tabs, puts a load-command-file
 * menu request into the first free tab, and hands out child view models for the view to bind. The
 * constructor subscribes to the event aggregator, fills TabItemList with one CommandTreeViewModel
 * per configured slot numbered by its index, then loads the default command list and reports
 * Ready. Each tab's ListNo equals its position in the list, which Handle and CloseTabItem rely on
 * to map between a tab and its index. The choice between the command-list view and the XML view is
 * stored in the application settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using Caliburn.Micro;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Interfaces;
using SMLTerminal17.Interfaces;
using SMLTerminal17.Messages;
using SMLTerminal17.Utilities;

namespace SMLTerminal17.ViewModels
{
    /// <summary>
    /// Comstack MainViewModel
    /// ViewModel 的主畫面
    /// </summary>
    [Export(typeof(MainViewModel))]
    public class MainViewModel : AppBaseViewModel,IHandle<AppMenuMessage>
    {
        #region [ Private Fields ]
        private IMainMenu _MainMenu;
        private IMessageBoxService _MessageBoxService;
        private ISMLCosemService _CosemService;
        private IEventAggregator _EventAggregator;

        /// <summary>
        /// Index i holds the model whose ListNo is i, so a ListNo can be used directly as a tab
        /// index.
        /// </summary>
        private ObservableCollection<CommandTreeViewModel> _TabItemList;
        private int _SelectedTabIndex;
        #endregion [ Private Fields ]

        #region [ Constructor ]
        [ImportingConstructor]
        public MainViewModel(IAppStatus appStatus,IMainMenu mainMenu,IMessageBoxService messageBoxService,ISMLCosemService cosemService,IEventAggregator eventAggregator) :
            base(appStatus)
        {
            _MainMenu = mainMenu;
            _MessageBoxService = messageBoxService;
            _CosemService = cosemService;
            _EventAggregator = eventAggregator;
            // Registers this instance so AppMenuMessage publications reach Handle.
            _EventAggregator.Subscribe(this);

            TabItemList = new ObservableCollection<CommandTreeViewModel>();
            // With AppMaxCommandLists of 0 the list stays empty and every load request reports
            // that no list is free.
            for (int i = 0; i < Properties.Settings.Default.AppMaxCommandLists; i++)
            {
                // ListNo is set on each returned object, so the tabs need the container to hand
                // out a distinct instance per call.
                var model = (CommandTreeViewModel)IoC.GetInstance(typeof(CommandTreeViewModel), null);
                model.ListNo = i;
                TabItemList.Add(model);
            }
            mainMenu.LoadDefaultCommandList();
            // _AppStatus is supplied to the base class through the constructor chain.
            _AppStatus.UpdateStatus(AppStatus.States.Ready, "");
        }
        #endregion [ Constructor ]

        #region [ Public Method ]
        //=========================================================================
        /// <summary>
        /// 處理 AppMenuMessage
        /// </summary>
        /// <param name="e"></param>
        //=========================================================================
        public void Handle(AppMenuMessage e)
        {
            // Only LoadCommandFile is acted on; any other menu event passes through the switch
            // with no effect.
            switch (e.MenuEvent)
            {
                case AppMenuMessage.MenuEvents.LoadCommandFile:
                    try
                    {
                        // 找出第一個沒被使用的 CommandTreeViewModel
                        var model = TabItemList.Where(l => l.IsInUse == false).FirstOrDefault();
                        // null means every tab is in use; for example with 4 lists and 4 files
                        // loaded, a fifth load shows an error naming the limit 4.
                        if (model != null)
                        {
                            // The file path is taken from e.Parameter via ToString; a null
                            // Parameter throws here and ends up in the catch below.
                            model.LoadCommandFile(e.Parameter.ToString());
                            // Because ListNo matches the tab position, this brings the newly
                            // loaded tab to the front.
                            SelectedTabIndex = model.ListNo;
                        }
                        else
                        {
                            _MessageBoxService.ShowErrorBox("Number of available command lists is " + Properties.Settings.Default.AppMaxCommandLists.ToString(), "Load command file");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception raised while loading is shown as an error box instead of
                        // being passed back to the publisher.
                        _MessageBoxService.ShowErrorBox(ex.Message, "Load command file");
                    }
                    break;
            }
        }
        #endregion [ Public Method ]

        #region [ Public Property ]
        /// <summary>
        /// 取得 MainCommandItemView 的 CommandTreeViewModel
        /// </summary>
        public Object CommandTreeVM
        {
            get
            {
                // Each read asks the container again; whether the same instance comes back depends
                // on how the type is exported.
                return IoC.GetInstance(typeof(CommandTreeViewModel), null);
            }
        }

        /// <summary>
        /// 取得 MainCommandItemView 的 CommandXmlViewModel
        /// </summary>
        public Object CommandXmlVM
        {
            get
            {
                return IoC.GetInstance(typeof(CommandXmlViewModel), null);
            }
        }

        //=========================================================================
        /// <summary>
        /// 取得 顯示指令列表(True)或 XML(False)
        /// </summary>
        //=========================================================================
        public bool AppCmdLstView
        {
            // Read from the same setting as AppCmdXmlView, so the two are always opposite.
            get { return !Properties.Settings.Default.AppCmdXmlView; }
        }

        //=========================================================================
        /// <summary>
        /// 取得/設定 顯示指令列表(False)或 XML(True)
        /// </summary>
        //=========================================================================
        public bool AppCmdXmlView
        {
            get { return Properties.Settings.Default.AppCmdXmlView; }
            set
            {
                Properties.Settings.Default.AppCmdXmlView = value;
                NotifyOfPropertyChange(() => AppCmdXmlView);
                // AppCmdLstView has no setter of its own, so its change notification is raised
                // here.
                NotifyOfPropertyChange(() => AppCmdLstView);
            }
        }

        /// <summary>
        /// 取得 MainCommandProgressView 的 ProgressCosemCmdViewModel
        /// </summary>
        public Object ProgressCmdVM
        {
            get
            {
                return IoC.GetInstance(typeof(ProgressCosemCmdViewModel), null);
            }
        }

        /// <summary>
        /// 取得 MainCommandProgressView 的 ProgressXmlViewModel
        /// </summary>
        public Object ProgressXmlVM
        {
            get
            {
                return IoC.GetInstance(typeof(ProgressXmlViewModel), null);
            }
        }

        /// <summary>
        /// 取得 MainPushDataView 的 PushDataViewModel
        /// </summary>
        public Object PushDataVM
        {
            get
            {
                return IoC.GetInstance(typeof(PushDataViewModel), null);
            }
        }

        /// <summary>
        /// 取得 MainTraceView 的 MainTraceViewModel
        /// </summary>
        public Object TraceVM
        {
            get
            {
                return IoC.GetInstance(typeof(MainTraceViewModel), null);
            }
        }

        /// <summary>
        /// TabItem 物件 List，供 CommandTreeView 綁定
        /// </summary>
        public ObservableCollection<CommandTreeViewModel> TabItemList
        {
            get { return _TabItemList; }
            set
            {
                _TabItemList = value;
                NotifyOfPropertyChange(() => TabItemList);
            }
        }

        /// <summary>
        /// 顯示的 TabItem 位置
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set
            {
                _SelectedTabIndex = value;
                NotifyOfPropertyChange(() => SelectedTabIndex);
            }
        }
      
        #endregion [ Public Property ]

        #region [ Public Method ]
        /// <summary>
        /// 關閉 CommandTree
        /// </summary>
        /// <param name="listNo"></param>
        public void CloseTabItem(Object listNo)
        {
            // 取得指令列表的 No
            var index = Convert.ToInt32(listNo);
            // 釋放指令列表
            TabItemList[index].UnloadCommandFile();
        }
        #endregion [ Public Method ]
    }
}
