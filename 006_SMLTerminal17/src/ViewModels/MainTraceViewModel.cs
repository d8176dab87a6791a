/*
 * Receives I/O trace records from the injected tracer's event, queues them, and moves them on a
 * background task into a bounded bindable list that the view shows, selecting the newest record.
 * The event handler and the worker share the queue under a lock and signal each other through an
 * AutoResetEvent, and the constructor creates both before it subscribes to the event. The
 * printable-format flag is kept in step across the property, the saved setting and the tracer. The
 * copy and clear methods act on the list and on each item's IsSelected flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using Caliburn.Micro;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace SMLTerminal17.ViewModels
{
    //=========================================================================================================
    /// <summary>
    /// MainTraceViewModel class
    /// Comstack Main Trace I/O ViewModel Class
    /// </summary>
    //=========================================================================================================
    [Export(typeof(MainTraceViewModel))]
    public class MainTraceViewModel : PropertyChangedBase, IDisposable
    {
        #region [ Private Fields ]
        private IIOTracer _Tracer;
        private Queue<IOTraceData> _TraceDataQueue;
        /// <summary>
        /// Signalled by the handler to wake the worker; because it is auto-reset, several Sets
        /// before one wait collapse into a single wake, which is why the worker drains the whole
        /// queue each time.
        /// </summary>
        private AutoResetEvent _TraceEvent;
        private Dispatcher _Dispatcher;
        private IOTraceData _SelectedIOTraceData;
        private IObservableCollection<IOTraceData> _TraceDataList;
        private bool _IsPrintableFormat;

        /// <summary>
        /// Set under the queue lock in Dispose so the handler stops calling Set on the disposed
        /// event.
        /// </summary>
        private bool disposedValue; // 中繼資料偵測多餘的呼叫
        #endregion [ Private Fields ]

        private delegate void TraceDataDelegate(IOTraceData data);

        #region [ Constructor ]
        //===========================================================
        /// <summary>
        /// 初始化
        /// </summary>
        //===========================================================
        [ImportingConstructor]
        public MainTraceViewModel(IIOTracer tracer)
        {
            _Tracer = tracer;
            // Assigned through the property setter, which also writes the value back to settings
            // and to the tracer, so _Tracer has to be assigned before this line.
            IsPrintableFormat = Properties.Settings.Default.TracePrintableFormat;
            _Tracer.FormatToPrintableString = IsPrintableFormat;
            // The queue and the wait event are created before the event is attached, so the
            // handler never finds them null.
            _TraceDataQueue = new Queue<IOTraceData>();
            _TraceEvent = new AutoResetEvent(false);
            _Tracer.IOTraceDataEvent += _Tracer_IOTraceDataEvent;
            _Dispatcher = Dispatcher.CurrentDispatcher;

            // 啟動追蹤執行緒
            TraceTask();
        }
        #endregion [ Constructor ]

        #region [ Private Method ]
        //===========================================================
        /// <summary>
        /// 收送訊息 Driver 追蹤事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //===========================================================
        private void _Tracer_IOTraceDataEvent(object sender, IOTraceDataEventArgs e)
        {
            // Called on whatever thread the tracer raises its event from; the queue is locked
            // around Enqueue here and Dequeue in the worker loop.
            lock (_TraceDataQueue)
            {
                // The record is enqueued even after dispose; only the wake-up is skipped once
                // disposedValue is set, since Set on a disposed event throws
                // ObjectDisposedException.
                _TraceDataQueue.Enqueue(e.TraceData);
                if (!disposedValue)
                {
                    _TraceEvent.Set();
                }
            }
        }

        //===========================================================
        /// <summary>
        /// 收送訊息 Driver 追蹤動作
        /// </summary>
        //===========================================================
        private void TraceTask()
        {
            // Started once from the constructor; a single pool thread waits on the event and moves
            // queued records into the list.
            Task.Run(() =>
            {
                while (true)
                {
                    // Blocks until the handler signals; one signal covers every record queued
                    // before the drain below finishes.
                    _TraceEvent.WaitOne();
                    while (true)
                    {
                        IOTraceData data;
                        // The lock covers only the empty check and Dequeue, not AddTrace, so the
                        // handler can keep enqueuing while the list is being updated.
                        lock (_TraceDataQueue)
                        {
                            if (_TraceDataQueue.Count == 0)
                            {
                                // Leaves only the inner loop and goes back to WaitOne; a record
                                // enqueued after this check has already Set the event, so it is
                                // picked up on the next pass.
                                break;
                            }
                            data = _TraceDataQueue.Dequeue();
                        }
                        AddTrace(data);
                    }
                }
            });
        }

        //===========================================================
        /// <summary>
        /// 更新追蹤資料
        /// </summary>
        /// <param name="data"></param>
        //===========================================================
        private void AddTrace(IOTraceData data)
        {
            // Number of oldest entries to drop so the list is at most the configured maximum after
            // the add. With a max of 100 and 100 items this is 1, leaving 99 then 100; with 0
            // items it is -99 and nothing is removed; with a max of 0 and 5 items it is 6, capped
            // by Math.Min to 5, emptying the list.
            int RemoveCount = Math.Min(TraceDataList.Count - Properties.Settings.Default.AppLogWindowItemsMax + 1, TraceDataList.Count);
            if (RemoveCount > 0)
            {
                for (int i = 0; i < RemoveCount; i++)
                {
                    // Index 0 is the oldest entry, since new records are appended at the end.
                    TraceDataList.RemoveAt(0);
                }
            }
            TraceDataList.Add(data);
            // Makes the record just appended the selected one, raising a change notification for
            // the view.
            SelectedIOTraceData = data;
        }
        #endregion [ Private Method ]

        #region [ Public Property ]

        //===========================================================
        /// <summary>
        /// 選定的 I/O Trace Data
        /// </summary>
        //===========================================================
        public IOTraceData SelectedIOTraceData
        {
            get { return _SelectedIOTraceData; }
            set
            {
                _SelectedIOTraceData = value;
                NotifyOfPropertyChange(() => SelectedIOTraceData);
            }
        }

        //===========================================================
        /// <summary>
        /// I/O Trace Data List
        /// </summary>
        //===========================================================
        public IObservableCollection<IOTraceData> TraceDataList
        {
            get
            {
                // Created on first access; the worker and the UI methods all reach the list
                // through this getter.
                if (_TraceDataList == null)
                {
                    _TraceDataList = new BindableCollection<IOTraceData>();
                }
                return _TraceDataList;
            }
        }

        //===========================================================
        /// <summary>
        /// 是否轉成可列印格式
        /// </summary>
        //===========================================================
        public bool IsPrintableFormat
        {
            get { return _IsPrintableFormat; }
            set
            {
                _IsPrintableFormat = value;
                NotifyOfPropertyChange(() => IsPrintableFormat);
                // This changes the settings only in memory; ShellViewModel saves them when the
                // application closes.
                Properties.Settings.Default.TracePrintableFormat = IsPrintableFormat;
                // Tells the tracer which formatting to use for the records it produces from now
                // on.
                _Tracer.FormatToPrintableString = IsPrintableFormat;
            }
        }
        #endregion [ Public Property ]

        #region [ Public Method ]
        //===========================================================
        /// <summary>
        /// Copy 選取的 Trace Data 到剪貼簿
        /// </summary>
        //===========================================================
        public void TraceCopySelected()
        {
            StringBuilder SelectedTraceData = new StringBuilder();
            // Walks the list in display order, so the clipboard text keeps that order, and clears
            // each item's selection as it is copied.
            foreach (IOTraceData item in TraceDataList)
            {
                if (item.IsSelected)
                {
                    SelectedTraceData.AppendFormat("{0}\n", item.ToString());
                    item.IsSelected = false;
                }
            }
            // When nothing was selected the clipboard is left as it was.
            if (SelectedTraceData.Length > 0)
            {
                Clipboard.Clear();
                Clipboard.SetText(SelectedTraceData.ToString());
            }
        }

        //===========================================================
        /// <summary>
        /// Copy 所有的 Trace Data 到剪貼簿
        /// </summary>
        //===========================================================
        public void TraceCopyAll()
        {
            StringBuilder allTraceData = new StringBuilder();
            foreach (IOTraceData item in TraceDataList)
            {
                allTraceData.AppendFormat("{0}\n", item.ToString());
                // Every item is unselected as well, since all of them are copied.
                item.IsSelected = false;
            }
            // Each item adds at least a newline, so only an empty list leaves the clipboard
            // untouched.
            if (allTraceData.Length > 0)
            {
                Clipboard.Clear();
                Clipboard.SetText(allTraceData.ToString());
            }
        }

        //===========================================================
        /// <summary>
        /// 清除選取的 Trace Data
        /// </summary>
        //===========================================================
        public void TraceClearSelected()
        {
            // ToList takes a snapshot first, because removing items from the collection while
            // enumerating it would throw.
            var selected = TraceDataList.Where(t => t.IsSelected).ToList();
            foreach (IOTraceData item in selected)
            {
                TraceDataList.Remove(item);
            }
        }

        //===========================================================
        /// <summary>
        /// 清除所有的 Trace Data
        /// </summary>
        //===========================================================
        public void TraceClearAll()
        {
            // Only the displayed list is cleared; records still waiting in the queue are added
            // afterwards.
            TraceDataList.Clear();
        }
        #endregion [ Public Method ]

        #region IDisposable Support
        private void Dispose(bool disposing)
        {
            // Runs at most once; later calls find disposedValue already set.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_TraceEvent != null)
                    {
                        // Setting the flag and disposing the event under the same lock as the
                        // handler's Enqueue and Set means the handler either signals before
                        // disposal or sees the flag and skips.
                        lock (_TraceDataQueue)
                        {
                            disposedValue = true;
                            _TraceEvent.Dispose();
                        }
                    }
                        
                }
                // Reached when disposing is false as well; in that case the event is left
                // undisposed.
                disposedValue = true;
            }
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }
}
