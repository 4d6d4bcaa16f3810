/*
 * Shows logbook entries from the database in pages of 50, newest first, and lets the user page
 * through them, refresh, clear and export them. Loading and exporting run on worker threads, and
 * each change to the controls or the bound collection is sent back to the UI thread with
 * Dispatcher.Invoke. The paging counters are static fields shared by every instance of this
 * window. Prev and Next move iTargetPage, and LoadLogs then recounts the entries, clamps the
 * target, fetches that slice and sets the buttons and the page label. The bLoadingLogs flag is
 * checked before any new load thread starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Threading;

namespace ConUI
{
    /// <summary>
    /// Window_LogDetail.xaml 的互動邏輯
    /// </summary>
    public partial class Window_LogDetail : Window
    {
        #region attribute
        private Window1 _root;
        /// <summary>
        /// Set as the list view's ItemsSource in the constructor. LoadLogs fills it only through
        /// the dispatcher because a bound WPF collection must be changed on the UI thread.
        /// </summary>
        public ObservableCollection<ListViewItem_Log> Log_Collection = new ObservableCollection<ListViewItem_Log>();
        /// <summary>
        /// Total entry count, read from the database at the start of each LoadLogs.
        /// </summary>
        private static int iTotalLogs = 0;
        private static int iTotalPages = 0;
        /// <summary>
        /// The 1-based page on screen; 0 means no page has been loaded yet, and LoadLogs then
        /// starts at page 1.
        /// </summary>
        private static int iCurrentPage = 0;
        /// <summary>
        /// The page the next LoadLogs should show. Prev and Next change it, and LoadLogs clamps it
        /// into range.
        /// </summary>
        private static int iTargetPage = 0;
        /// <summary>
        /// The folder chosen in button_Export_Click, read by ExportLogs on its worker thread and
        /// reset to empty once the export finishes.
        /// </summary>
        private static string filePath = string.Empty;
        /// <summary>
        /// True while LoadLogs runs. The click and Loaded handlers start no new load while it is
        /// set.
        /// </summary>
        private static bool bLoadingLogs = false;
        /// <summary>
        /// Window_Closing clears this dashboard's _isShowDetialLog flag.
        /// </summary>
        DashBoardControl _dbc;
        #endregion attribute
        #region Initialization
        /// <summary>
        /// Binds the list and sets localized captions only. The first load starts in Window_Loaded.
        /// filePath is reset here because it is static and may still hold a value from an earlier
        /// window.
        /// </summary>
        public Window_LogDetail(Window1 root, DashBoardControl dbc)
        {
            InitializeComponent();
            _dbc = dbc;
            _root = root;
            Title = Window1._Caption + "  ";
            ListView_Event_Log.ItemsSource = Log_Collection;
            tb_Title.Text = CommLib.MUISetting.GetMUIString("t_Logs");
            tb_Index.Text = "0/0";
            ColumnHeader_Log_Client.Header = CommLib.MUISetting.GetMUIString("t_Client");
            ColumnHeader_Log_Event.Header = CommLib.MUISetting.GetMUIString("t_Detail");
            ColumnHeader_Log_Time.Header = CommLib.MUISetting.GetMUIString("t_Time");
            button_Clear.Content = CommLib.MUISetting.GetMUIString("t_Clear");
            button_Refresh.Content = CommLib.MUISetting.GetMUIString("t_Refresh");
            button_Export.Content = CommLib.MUISetting.GetMUIString("t_Export");
            filePath = string.Empty;
        }
        #endregion Initialization
        #region Window Method
        /// <summary>
        /// Exceptions are swallowed so that closing the window is never blocked.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                _dbc._isShowDetialLog = false;
            }
            catch { }
        }
        /// <summary>
        /// Dims the arrow image to 40% opacity while the button is disabled.
        /// btn_Next_IsEnabledChanged does the same for the Next arrow.
        /// </summary>
        private void btn_Pre_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (btn_Pre.IsEnabled)
            {
                Image_Pre_N.Opacity = 1;
            }
            else
            {
                Image_Pre_N.Opacity = 0.4;
            }
        }
        private void btn_Next_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (btn_Next.IsEnabled)
            {
                Image_Next_N.Opacity = 1;
            }
            else
            {
                Image_Next_N.Opacity = 0.4;
            }
        }
        /// <summary>
        /// Both paging buttons start disabled. LoadLogs enables them once it knows the page count.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            btn_Pre.IsEnabled = false;
            btn_Next.IsEnabled = false;
            if (!bLoadingLogs)
            {
                button_Refresh.IsEnabled = false;
                Thread t1 = new Thread(LoadLogs);
                t1.Priority = System.Threading.ThreadPriority.Normal;
                t1.Start();
            }          
            {
                // Starts a 100 ms one-shot timer whether or not a load was started. DT_Tick stops
                // it on its first tick.
                System.Windows.Threading.DispatcherTimer delayT = new System.Windows.Threading.DispatcherTimer();
                delayT.Interval = new TimeSpan(0, 0, 0, 0, 100);
                delayT.Tick += new EventHandler(DT_Tick);
                delayT.Start();
            }
        }
        /// <summary>
        /// Stops the timer so it fires once, then focuses the window and clears Topmost. Errors are
        /// ignored.
        /// </summary>
        private void DT_Tick(Object sender, EventArgs e)
        {
            try
            {
                System.Windows.Threading.DispatcherTimer selfT = sender as System.Windows.Threading.DispatcherTimer;
                selfT.Stop();
                this.Focus();
                this.Topmost = false;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Disabling the button first stops repeated clicks from stepping the target several times.
        /// LoadLogs decides again whether it comes back on. A target of 0 or less is clamped to
        /// page 1 there.
        /// </summary>
        private void btn_Pre_Click(object sender, RoutedEventArgs e)
        {
            if (!bLoadingLogs)
            {
                btn_Pre.IsEnabled = false;
                iTargetPage--;

                Thread t1 = new Thread(LoadLogs);
                t1.Priority = System.Threading.ThreadPriority.Normal;
                t1.Start();
            }
        }
        /// <summary>
        /// A target beyond the last page is clamped to the last page by LoadLogs.
        /// </summary>
        private void btn_Next_Click(object sender, RoutedEventArgs e)
        {
            if (!bLoadingLogs)
            {
                btn_Next.IsEnabled = false;
                iTargetPage++;

                Thread t1 = new Thread(LoadLogs);
                t1.Priority = System.Threading.ThreadPriority.Normal;
                t1.Start();
            }
        }
        #endregion Window Method
        #region Button Handler
        private void button_Clear_Click(object sender, RoutedEventArgs e)
        {            
            // Clear runs only if the confirmation dialog returns true.
            Window_Msg win_Confirmwindow = new Window_Msg(MsgDef.MsgEnum.ClearLog, MsgDef.MsgType.Warning, new List<string>());
            //	Keep the time consumptions while clearing log
            //	Solution:
            //	Disable buttons, recover it until LoadLogs() complete.
            if (win_Confirmwindow.ShowDialog() == true)
            {
                btn_Pre.IsEnabled = false;
                btn_Next.IsEnabled = false;
                button_Export.IsEnabled = false;
                button_Clear.IsEnabled = false;

                // Clear back-end DB
                XMLParser.ILogbook logger = XMLParser.LogbookFactory.GetLogbookMgr(Window1._DBPath);
                // The database is cleared synchronously on the UI thread, so the window does not
                // respond until Clear returns.
                logger.Clear();
                // Resetting iCurrentPage to 0 makes the next LoadLogs treat the load as the first
                // one and start at page 1.
                iTotalLogs = 0;
                iTotalPages = 0;
                iCurrentPage = 0;
                iTargetPage = 0;
                Log_Collection.Clear();
                tb_Index.Text = "0/0";
            }
        }
        private void button_Export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog openFileDialog1 = new System.Windows.Forms.FolderBrowserDialog();
                // The folder browser opens in the user's Documents folder.
                openFileDialog1.SelectedPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                if (System.Windows.Forms.DialogResult.OK == openFileDialog1.ShowDialog() && openFileDialog1.SelectedPath != "")
                {
                    // The path is handed to the worker thread through the static field.
                    filePath = openFileDialog1.SelectedPath;
                    btn_Pre.IsEnabled = false;
                    btn_Next.IsEnabled = false;
                    button_Export.IsEnabled = false;
                    button_Clear.IsEnabled = false;
                    // The flag is cleared before the progress window is shown. ExportLogs sets it
                    // back to true when the export ends.
                    Window_Msg.bExportLogDone = false;
                    Window_Msg win_Confirmwindow = new Window_Msg(MsgDef.MsgEnum.ExportLog_Progress, MsgDef.MsgType.Processing, new List<string>());
                    win_Confirmwindow.Show();
                    Thread t1 = new Thread(ExportLogs);
                    t1.Priority = System.Threading.ThreadPriority.Normal;
                    t1.Start();
                }
            }
            catch (Exception ex)
            {
                Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, "[AssetControl] btn_ExportData_Click(): " + ex.Message + ex.Source);
            }
        }
        /// <summary>
        /// Runs on a worker thread started by button_Export_Click. It performs the export, then
        /// uses one blocking dispatcher call to show the result dialog and turn the buttons back
        /// on.
        /// </summary>
        public void ExportLogs()
        {            
            // Defaults to WriteFileError, so if getting the logbook or exporting throws, the user
            // still sees the failure message.
            CommLib.AssstExportErrorCode err_code = CommLib.AssstExportErrorCode.WriteFileError;
            try
            {
                XMLParser.ILogbook logger = XMLParser.LogbookFactory.GetLogbookMgr(Window1._DBPath);
                err_code = logger.Export(filePath);
            }
            catch
            {

            }
            // Set in both success and failure cases, before the result dialog appears.
            Window_Msg.bExportLogDone = true;
            filePath = string.Empty;
            ThreadStart CallExportLogsError = delegate()
            {
                try
                {
                    // A result code that matches none of these branches shows no dialog.
                    if (err_code == CommLib.AssstExportErrorCode.WriteFileError)
                    {
                        List<string> argument = new List<string>();
                        Window_Msg msg_win = new Window_Msg(MsgDef.MsgEnum.ExportLog_Fail, MsgDef.MsgType.Warning, argument);
                        msg_win.ShowDialog();
                    }
                    else if (err_code == CommLib.AssstExportErrorCode.InvalidPath)
                    {
                        List<string> argument = new List<string>();
                        Window_Msg msg_win = new Window_Msg(MsgDef.MsgEnum.InvalidPath, MsgDef.MsgType.Warning, argument);
                        msg_win.ShowDialog();
                    }
                    else if (err_code == CommLib.AssstExportErrorCode.ExcelNotInstalled)
                    {
                        List<string> argument = new List<string>();
                        Window_Msg msg_win = new Window_Msg(MsgDef.MsgEnum.ExportLog_ExcelNotInstall, MsgDef.MsgType.Warning, argument);
                        msg_win.ShowDialog();
                    }
                    else if (err_code == CommLib.AssstExportErrorCode.ExcelVersionIsNotMatched)
                    {
                        List<string> argument = new List<string>();
                        Window_Msg msg_win = new Window_Msg(MsgDef.MsgEnum.ExportLog_ExcelVersionIsNotMatched, MsgDef.MsgType.Warning, argument);
                        msg_win.ShowDialog();
                    }
                    else if (err_code == CommLib.AssstExportErrorCode.WriteFileSuccess)
                    {
                        List<string> argument = new List<string>();
                        Window_Msg msg_win = new Window_Msg(MsgDef.MsgEnum.ExportLog_OK, MsgDef.MsgType.Success, argument);
                        msg_win.ShowDialog();
                    }
                }
                catch (Exception e)
                {
                    Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_LogDetail] ExportLogs() Check result:" + e.Message + e.Source);
                }

                // Uses the same rules as LoadLogs but leaves tb_Index as it is. With no logs every
                // button stays disabled. For example, on page 1 of 3 only Next is enabled.
                if (iTotalLogs != 0)
                {
                    button_Export.IsEnabled = true;
                    button_Clear.IsEnabled = true;
                    if (iCurrentPage < iTotalPages)
                    {
                        btn_Next.IsEnabled = true;
                    }
                    if (iCurrentPage > 1)
                    {
                        btn_Pre.IsEnabled = true;
                    }
                }
                return;
            };
            // Invoke blocks this worker thread until the delegate returns, which includes the time
            // the modal result dialog is open.
            this.Dispatcher.Invoke(CallExportLogsError, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);            
        }
        #endregion Button Handler
        #region ListView Method
        /// <summary>
        /// Client gets a quarter of the width, Event half, and Time a quarter less 10. At 800 px
        /// the columns are 200, 400 and 190.
        /// </summary>
        private void ListView_Event_Log_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ColumnHeader_Log_Client.Width = ListView_Event_Log.RenderSize.Width / 4;
            ColumnHeader_Log_Event.Width = ColumnHeader_Log_Client.Width * 2;
            ColumnHeader_Log_Time.Width = ColumnHeader_Log_Client.Width - 10;
        }

        /// <summary>
        /// Runs on a worker thread. It clears the list, counts the entries, works out the page
        /// count and clamps the target page. It then fetches that page, translates each entry into
        /// a row, and finally sets the buttons and draws the row stripes on the UI thread.
        /// </summary>
        public void LoadLogs()
        {
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_LogDetail] LoadLogs() start");
            bLoadingLogs = true;
            //	Alloc a parser to translate the log entry to sring
            CommLib.LogTranslate logTranslate = CommLib.LogTranslate.GetInstance();
            //	Clear all items in ListView
            ThreadStart CallClearListViewSource = delegate()
            {
                Log_Collection.Clear();
                return;
            };
            // The old rows are cleared before the new ones are fetched, so the list is empty while
            // the load runs.
            this.Dispatcher.Invoke(CallClearListViewSource, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
            //	Fetch requested logs from DB to ListView
            XMLParser.ILogbook logger = XMLParser.LogbookFactory.GetLogbookMgr(Window1._DBPath);
            // The count is read again on every load, so the pages reflect entries added since the
            // last load.
            iTotalLogs = logger.GetAllLogbookEntryCount();
            List<CommLib.LogbookEntry> logCollection = null;
            try
            {
                // With an empty logbook all paging state goes back to 0 and every action except
                // Refresh is disabled.
                if (iTotalLogs == 0)
                {
                    ThreadStart CallDisableButtons = delegate()
                    {
                        iTotalPages = 0;
                        iCurrentPage = 0;
                        iTargetPage = 0;
                        btn_Pre.IsEnabled = false;
                        btn_Next.IsEnabled = false;
                        tb_Index.Text = "0/0";
                        button_Export.IsEnabled = false;
                        button_Clear.IsEnabled = false;
                        return;
                    };
                    this.Dispatcher.Invoke(CallDisableButtons, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                }

                else
                {
                    // Page count rounds up. For 57 entries, 57/50 = 1 and the remainder 7 adds a
                    // page, giving 2 pages.
                    iTotalPages = iTotalLogs / 50;
                    if (iTotalLogs % 50 != 0)
                    {
                        iTotalPages = iTotalPages + 1;
                    }
                    // On the first load the target becomes page 1. A target of 0 or less is raised
                    // to 1. A target past the last page is lowered to the last page only when it
                    // moved forward from the current page.
                    if (iCurrentPage == 0)
                    {
                        iTargetPage = 1;
                    }
                    else if (0 >= iTargetPage)
                    {
                        iTargetPage = 1;
                    }
                    else if (iTargetPage > iTotalPages)
                    {
                        if (iTargetPage > iCurrentPage)
                        {//delet case
                            iTargetPage = iTotalPages;
                        }
                    }
                    iCurrentPage = iTargetPage;
                    /*[Example]
                           Total : 57
                           50    : 7       
                       --> [Page 1]
                           777777777777777777777777777777777777777777777777 | 7777777 :[Page 2]
                           ^                                                          ^
                           50                                                         50
                  
                         Get(int start, int range) //IDM=0...IDM:57
                         iTotal= 57
                     */
                    //	Decide the start and range of Get()
                    int start = iTotalLogs - iCurrentPage * 50;
                    // Entries are indexed from oldest (0) to newest, so page p covers indices
                    // total − p·50 up to total − (p−1)·50. With 57 entries, page 1 uses start 7
                    // and range 50, which are indices 7 to 56.
                    int range = 50;
                    // The last page runs past index 0. Its range shrinks to what remains and start
                    // becomes 0. With 57 entries, page 2 gives start −43, so range becomes 57 − 50
                    // = 7 and start becomes 0.
                    if (start < 0)
                    {
                        range = iTotalLogs - (iCurrentPage - 1) * 50;
                        start = 0;
                    }
                    // Get returns the slice oldest first, and Reverse puts the newest entry at the
                    // top.
                    logCollection = logger.Get(start, range);
                    //	Reverse the log collection
                    logCollection.Reverse();
                    //	Start to parse the collection
                    foreach (CommLib.LogbookEntry myEntry in logCollection)
                    {
                        ListViewItem_Log myLog = new ListViewItem_Log();
                        // The invariant culture keeps the slashes and colons fixed whatever the
                        // user's locale.
                        myLog.Time = myEntry.EntryDatetime.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        myLog.Name = myEntry.AgentComputerName;
                        myLog.Event = string.Empty;
                        try
                        {
                            // An entry whose translation is empty or throws is skipped, so a page
                            // can show fewer than 50 rows. Each row is added through its own
                            // dispatcher call.
                            myLog.Event = logTranslate.GetLogString(myEntry);
                            if (!string.IsNullOrEmpty(myLog.Event))
                            {
                                //	Add into log listview.                        
                                ThreadStart CallAddItem2ListView = delegate()
                                {
                                    Log_Collection.Add(myLog);
                                    return;
                                };
                                this.Dispatcher.Invoke(CallAddItem2ListView, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                            }
                        }
                        catch { }
                    }
                    // Next is enabled only below the last page and Pre only above page 1. The
                    // label shows current/total, for example "1/2".
                    ThreadStart CallEnableButtons = delegate()
                    {
                        button_Export.IsEnabled = true;
                        button_Clear.IsEnabled = true;
                        if (iCurrentPage < iTotalPages)
                        {
                            btn_Next.IsEnabled = true;
                        }
                        if (iCurrentPage > 1)
                        {
                            btn_Pre.IsEnabled = true;
                        }
                        tb_Index.Text = string.Format("{0}/{1}", iCurrentPage.ToString(), iTotalPages.ToString());
                        return;
                    };
                    this.Dispatcher.Invoke(CallEnableButtons, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
                }
            }
            catch
            {

            }

            // Exceptions in the fetch above are swallowed, so this still runs and Refresh is
            // always re-enabled, even after a failed load.
            ThreadStart CallDrawGridViewLine = delegate()
            {
                DrawListviewItemGrid_Log(ref ListView_Event_Log);
                button_Refresh.IsEnabled = true;
                return;
            };
            this.Dispatcher.Invoke(CallDrawGridViewLine, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
            // The flag is cleared only after all the UI updates above have completed.
            bLoadingLogs = false;
            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, "[Window_LogDetail] LoadLogs() end");
        }

        /// <summary>
        /// Gives even-indexed rows the lighter grey and odd rows the darker one. Items.Refresh then
        /// makes the view show the new CellColor values. Every item must be a ListViewItem_Log or
        /// the cast throws.
        /// </summary>
        private void DrawListviewItemGrid_Log(ref ListView listview)
        {
            for (int i = 0; i < listview.Items.Count; i++)
            {
                if (i % 2 == 0)
                {
                    ((ListViewItem_Log)listview.Items[i]).CellColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xea, 0xea, 0xea));
                }
                else
                {
                    ((ListViewItem_Log)listview.Items[i]).CellColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xdc, 0xdc, 0xdc));
                }
            }
            listview.Items.Refresh();
        }
        #endregion ListView Method

        /// <summary>
        /// Reloads the same target page, picking up entries added or removed since the last load.
        /// LoadLogs turns the button back on when it finishes.
        /// </summary>
        private void button_Refresh_Click(object sender, RoutedEventArgs e)
        {
            if (!bLoadingLogs)
            {
                button_Refresh.IsEnabled = false;
                Thread t1 = new Thread(LoadLogs);
                t1.Priority = System.Threading.ThreadPriority.Normal;
                t1.Start();
            }
        }

    }
}
