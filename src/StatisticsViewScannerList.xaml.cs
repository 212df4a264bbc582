/*
 * Lists the locally attached scanners that support statistics and opens a statistics view for the
 * one the user picks. A scan is started through the application manager's RSMControl, and the
 * control listens to its progress, completion, found and lost events. The progress and completion
 * handlers take a shared lock and marshal onto the UI thread with Dispatcher.Invoke, where
 * CreateBinder rebuilds the bound collection or NoScannersFound empties it. Double-clicking or
 * pressing Return on a row reads that scanner's statistics and, when they are valid, hides the
 * list and hosts a StatisticsMasterView in a new grid, passing its tab-name and recent-file events
 * on to this control's subscribers. The bound collection, the current selection and the
 * wait-dialog flag are the state these paths share.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Collections.ObjectModel;
using NGApplicationManager;
using NGDialogs;
using NGScannerCommunication;
using System.Windows.Threading;
using NGSolutionGlobals;

namespace NGStatisticsView
{
    /// <summary>
    /// Interaction logic for StatisticsViewScannerList.xaml
    /// </summary>
    public partial class StatisticsViewScannerList : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first because the later calls use elements it creates:
        /// GenerateEventHandlers hooks ucStatistics, and InitData reads StatsScannerList.Dispatcher
        /// and sets bindings. InitData runs again on Loaded, but its null check builds the binder
        /// only once.
        /// </summary>
        public StatisticsViewScannerList()
        {
            InitializeComponent();
            GenerateEventHandlers();
            InitData();
        }
        
        #region MEMBER VARIABLES

        /// <summary>
        /// One worker is reused for every refresh; GetLocalScanner_ActivateWaitDialog attaches its
        /// handlers on each call and WaitDialogWorker_RunWorkerCompleted detaches them, so repeated
        /// refreshes do not stack handlers.
        /// </summary>
        BackgroundWorker WaitDialogWorker = new BackgroundWorker();
        WaitAnimationDialog waitDialog;
        /// <summary>
        /// True while the modal wait dialog is open; CreateBinder and NoScannersFound check it so
        /// they close the dialog only when one was shown.
        /// </summary>
        bool IsWaitDialogActive = false;
        private Guid tabGUID = Guid.Empty;
        
        /// <summary>
        /// Replaced by the out argument of GetScannerStatistics each time a row is opened.
        /// </summary>
        StatScanner StatSC = new StatScanner();

        /// <summary>
        /// Holds the latest scan result, replaced whole by the progress handler, which runs under
        /// syncObject, and read by CreateBinder on the UI thread.
        /// </summary>
        private List<RSMScanner> scannerList = new List<RSMScanner>();


        /// <summary>
        /// Set by LoadDOM from the manager's GetScanner; its State decides which error dialog, if
        /// any, is shown.
        /// </summary>
        public Scanner DOMScannerObj = null;
        public ApplicationManager DOMConfig = null;
        /// <summary>
        /// Set to true once a row has been opened and its StatisticsMasterView added to
        /// StatsViewMainGrid.
        /// </summary>
        public bool StatsScannerOpened = false;


        /// <summary>
        /// Holds the StatisticsMasterView created for the opened scanner; the grid is added as a
        /// child of StatsViewMainGrid.
        /// </summary>
        public Grid StatsMasterViewGrid = null;
        #endregion

        #region DELEGATES

        public delegate void ToggleMainProgressIndicatorDelegate(bool busy);
        public event ToggleMainProgressIndicatorDelegate ToggleMainProgressIndicator;

        /// <summary>
        /// Raised by LoadDOM and CreateDOM with the Configuration state, the chosen list item and
        /// the scanner object built for it.
        /// </summary>
        public delegate void GoToDataViewContentTextDelegate(GlobalEnumerations.DataViewState state, object data, NGSolutionGlobals.Scanner dom);
        public event GoToDataViewContentTextDelegate GoToDataViewContentText;

        public delegate void UpdateCommunicationModeDelegate(GlobalEnumerations.ScannerCommunicationMode mode);
        public event UpdateCommunicationModeDelegate UpdateCommunicationMode;
                
        public delegate void UpdateStatTabHeaderDelegate(string name);
        /// <summary>
        /// Raised with an empty name when a scanner is opened, and with the new name whenever the
        /// hosted StatisticsMasterView reports a rename.
        /// </summary>
        public event UpdateStatTabHeaderDelegate StatTabNameChanged;

        public delegate void RefreshRecentFileDelegate();
        public event RefreshRecentFileDelegate RefreshRecentFiles;
        

        #endregion

        #region PROPERTIES

        public Guid TabGUID
        {
            get { return tabGUID; }
            set { tabGUID = value; }
        }

        #endregion


        #region METHODS
                
        /// <summary>
        /// Used for TESTING Only!!! Creates static data for the demo panel
        /// </summary>
        private void CreateTestData()
        {
            // SCANNER LIST TEST DATA
            for (int i = 0; i < 10; i++)
            {
                ScannerEx s = new ScannerEx("Model" + i.ToString(), "  Rev", "  Family");

                scannerDataBINDER.OnlineStatsScannerList.Add(s);
            }
        }

        /// <summary>
        /// Besides the Loaded hook, this subscribes to the RSMControl scan events through
        /// StartListner and wires the statistics menu's Refresh to a scan that shows the wait
        /// dialog.
        /// </summary>
        private void GenerateEventHandlers()
        {
            Loaded += DataViewScannerList_Loaded;

            StartListner();
            ucStatistics.Refresh += new StatisticsMainMenu.RefreshDelegate(ucStatistics_Refresh);
        }
        
        void ucStatistics_Refresh()
        {
            GetLocalScanner_ActivateWaitDialog();
        }

        /// <summary>
        /// Loaded can fire more than once for the same control, so isInitialized limits the initial
        /// scan to the first load.
        /// </summary>
        void DataViewScannerList_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isInitialized)
            {
                isInitialized = true;
                InitData();
                GetLocalScanner();
            }
        }


        /// <summary>
        /// Starts a scan without the wait dialog, tagged with a fresh Guid. The wait cursor set
        /// here is reset to the arrow by CreateBinder, NoScannersFound or an emptying collection
        /// change.
        /// </summary>
        public void GetLocalScanner()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            ApplicationManager manager = ApplicationManager.GetManager();

            manager.RSMControl.GetLocalScannersAsync(Guid.NewGuid());
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke when a scan completes with a status
        /// other than OK. It empties the list, restores the cursor and closes the wait dialog if
        /// one is open.
        /// </summary>
        private void NoScannersFound()
        {
            scannerDataBINDER.RemoveAll();

            Mouse.OverrideCursor = Cursors.Arrow;
            if (IsWaitDialogActive)
            {
                waitDialog.Close();
                IsWaitDialogActive = false;
            }
        }

        #region DATA

        FindMultipleStatsScannerData scannerDataBINDER;
        /// <summary>
        /// Guards the first-load work in DataViewScannerList_Loaded.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// Tracks the list's SelectedItem and is cleared when nothing is selected; the timer tick
        /// and CreateDOM read it.
        /// </summary>
        private ScannerEx selectedScanner = null;
        /// <summary>
        /// Created lazily by CreateDOM and used as a one-shot delay: its Tick handler stops it
        /// before doing any work.
        /// </summary>
        DispatcherTimer timerGetParametersDispatch;
        #endregion


        /// <summary>
        /// The four menu items are hidden on every call. The binder is built only once: it is
        /// created with the list's Dispatcher, set as the grid's DataContext, and bound one-way as
        /// the list's ItemsSource, so changes to OnlineStatsScannerList show up in the list.
        /// </summary>
        private void InitData()
        {
            ucStatistics.mniEmailFile.Visibility = Visibility.Collapsed;
            ucStatistics.mniExport.Visibility = Visibility.Collapsed;
            ucStatistics.mniPrintReport.Visibility = Visibility.Collapsed;
            ucStatistics.mniSavetoPC.Visibility = Visibility.Collapsed;

            if (scannerDataBINDER == null)
            {
                scannerDataBINDER = new FindMultipleStatsScannerData(StatsScannerList.Dispatcher);
                scannerDataBINDER.OnlineStatsScannerList.CollectionChanged += OnlineStatsScannerList_CollectionChanged;

                scannerDataBINDER.Context = GlobalEnumerations.ScannerContext.Online;
                gdStatsViewScannerList.DataContext = this.scannerDataBINDER;

                Binding itemsSourceBinding = new Binding();
                itemsSourceBinding.Source = scannerDataBINDER.OnlineStatsScannerList;
                itemsSourceBinding.Mode = BindingMode.OneWay;

                StatsScannerList.SetBinding(ListView.ItemsSourceProperty, itemsSourceBinding);

                itemsSourceBinding = null;
            }
        }

        /// <summary>
        /// Shows the list grid as soon as an item arrives. When the collection becomes empty, only
        /// the cursor is reset; CreateBinder is what collapses gdList.
        /// </summary>
        private void OnlineStatsScannerList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (scannerDataBINDER.OnlineStatsScannerList.Count > 0)
            {
                gdList.Visibility = Visibility.Visible;
            }
            else
                Mouse.OverrideCursor = Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds the visible list from the latest scan result. The list is cleared first and
        /// refilled with only the scanners that support statistics, so a scanner that stopped
        /// qualifying drops out. This method and NoScannersFound close the wait dialog opened
        /// by GetLocalScanner_ActivateWaitDialog.
        /// </summary>
        public void CreateBinder()
        {
            // A null scannerList skips the rebuild, but the selection, cursor and dialog steps
            // below still run.
            if (scannerList != null)
            {
                ApplicationManager manager = ApplicationManager.GetManager();
                // Clearing first means a scanner that no longer passes ScannerSupportStatistics is
                // not carried over from the previous scan.
                scannerDataBINDER.OnlineStatsScannerList.Clear();
                for (int i = 0; i < scannerList.Count; i++)
                {
                    if (manager.ScannerSupportStatistics(scannerList[i]))
                    {
                        scannerDataBINDER.AddScanner(scannerList[i]);
                    }
                }

                ValidateRefresh(scannerList);
               
                if (scannerDataBINDER.OnlineStatsScannerList.Count == 0)
                    {
                        gdList.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        gdList.Visibility = Visibility.Visible;
                    }
            }

            // Selects the first row whenever the rebuilt list has at least one item, so one row is
            // selected after every refresh.
            if (scannerDataBINDER.OnlineStatsScannerList.Count > 0)
            {    
                scannerDataBINDER.OnlineSelectedIndex = 0;
            }
            Mouse.OverrideCursor = Cursors.Arrow;
            if (IsWaitDialogActive)
            {
                waitDialog.Close();
                IsWaitDialogActive = false;
            }
        }
        
        
        /// <summary>
        /// Matches on both serial number and model, with whitespace trimmed on both sides. For
        /// example, serial "123 " and model "X" match a row holding "123" and "X". Returns false
        /// for an empty list.
        /// </summary>
        private bool IsScannerOnline(string model, string serial)
        {
            for (int i = 0; i < scannerDataBINDER.OnlineStatsScannerList.Count; i++)
            {
                if (scannerDataBINDER.OnlineStatsScannerList[i].Scanner.SerialNumber.Trim().Equals(serial.Trim())
                    && scannerDataBINDER.OnlineStatsScannerList[i].Scanner.Model.Trim().Equals(model.Trim()))
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Removes list rows whose trimmed serial number and model pair matches no entry in
        /// scanners. Nothing is removed when scanners is null or empty, or when the list is empty.
        /// Example: with rows A and B and scanners holding only A, B is collected and then removed.
        /// </summary>
        private void ValidateRefresh(List<RSMScanner> scanners)
        {
            if (scanners != null && scanners.Count > 0)
            {
                if (scannerDataBINDER.OnlineStatsScannerList.Count > 0)
                {
                    // Rows to remove are gathered first and removed afterwards, because removing
                    // inside the index loop would shift the rows still to be checked. The array is
                    // sized to the row count, which is the most that can be removed.
                    RSMScanner[] scannersToRemove = new RSMScanner[scannerDataBINDER.OnlineStatsScannerList.Count];
                    int removeCounter = 0;
                    for (int i = 0; i < scannerDataBINDER.OnlineStatsScannerList.Count; i++)
                    {
                        bool match = false;
                        for (int j = 0; j < scanners.Count; j++)
                        {
                            if (scanners[j].SerialNumber.Trim() == scannerDataBINDER.OnlineStatsScannerList[i].SerialNumber.Trim()
                                && scanners[j].Model.Trim() == scannerDataBINDER.OnlineStatsScannerList[i].Model.Trim())
                            {
                                match = true;
                            }
                        }
                        if (!match)
                        {
                            scannersToRemove[removeCounter] = scannerDataBINDER.OnlineStatsScannerList[i].Scanner;
                            removeCounter++;
                        }

                    }

                    for (int i = 0; i < removeCounter; i++)
                    {
                        scannerDataBINDER.RemoveScanner(scannersToRemove[i]);
                    }
                }
            }
        }
     

        /// <summary>
        /// Lets callers outside the control drop one scanner from the bound list.
        /// </summary>
        public void RemoveScannerItem(RSMScanner scanner)
        {
            scannerDataBINDER.RemoveScanner(scanner);
        }

        /// <summary>
        /// The subscriptions stay attached until StopListner removes the same four handlers; the
        /// constructor calls this through GenerateEventHandlers.
        /// </summary>
        public void StartListner()
        {
            ApplicationManager.GetManager().RSMControl.GetLocalScannersProgressChanged += RSMControl_GetLocalScannersProgressChanged;
            ApplicationManager.GetManager().RSMControl.GetLocalScannersCompleted += RSMControl_GetLocalScannersCompleted;

            ApplicationManager.GetManager().RSMControl.ScannersFound += ScannerFound;
            ApplicationManager.GetManager().RSMControl.ScannersLost += ScannerLost;
        }

        public void StopListner()
        {
            ApplicationManager.GetManager().RSMControl.GetLocalScannersProgressChanged -= RSMControl_GetLocalScannersProgressChanged;
            ApplicationManager.GetManager().RSMControl.GetLocalScannersCompleted -= RSMControl_GetLocalScannersCompleted;

            ApplicationManager.GetManager().RSMControl.ScannersFound -= ScannerFound;
            ApplicationManager.GetManager().RSMControl.ScannersLost -= ScannerLost;
        }
        
        /// <summary>
        /// Shared by the completion, progress and lost handlers so that changes to scannerList and
        /// the bound list from these events do not interleave.
        /// </summary>
        object syncObject = new object();



        void RSMControl_GetLocalScannersCompleted(object sender, RSMAsyncCompletedEventArgs e)
        {
            lock (syncObject)
            {
                // An OK status needs no action here, because the list was already built from the
                // progress event.
                if (e.Status != RSMStatus.OK)
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (OnNoScannersFoundDelegate)NoScannersFound);
            }
        }

        void RSMControl_GetLocalScannersProgressChanged(object sender, GetScannersProgressChangedEventArgs e)
        {
            lock (syncObject)
            {
                // The new result is stored and CreateBinder is run under the same lock, so a
                // second progress event cannot replace scannerList while CreateBinder is reading
                // it.
                this.scannerList = e.Scanners;
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (OnCreateBinderDelegate)CreateBinder);
            }
        }

        /// <summary>
        /// Adds newly discovered scanners one by one, skipping any whose ScannerType is NONE and
        /// any that ScannerSupportStatistics rejects. If nothing is selected (index -1), the first
        /// row is selected. The closing Sleep blocks the calling thread for 200 ms.
        /// </summary>
        public void ScannerFound(object sender, RSMScannerDiscoveryArgs e)
        {
            ApplicationManager manager = ApplicationManager.GetManager();

            foreach (RSMScanner scanner in e.Scanners)
            {
                if (scanner.ScannerType != GlobalEnumerations.ScannerCommunicationMode.NONE)
                {
                    if (manager.ScannerSupportStatistics(scanner))
                        this.scannerDataBINDER.AddScanner(scanner);
                }
            }

            if (scannerDataBINDER.OnlineSelectedIndex == -1)
            { 
                scannerDataBINDER.OnlineSelectedIndex = 0;
            }

            System.Threading.Thread.Sleep(200);
        }


        /// <summary>
        /// Removes each lost scanner from the bound list while holding the lock shared with the
        /// scan handlers.
        /// </summary>
        public void ScannerLost(object sender, RSMScannerDiscoveryArgs e)
        {
            RSMScanner[] scanners = e.Scanners;

            lock (syncObject)
            {
                foreach (RSMScanner scanner in scanners)
                {
                    this.scannerDataBINDER.RemoveScanner(scanner);
                }
            }
        }

        /// <summary>
        /// busy shows the progress and info panels, hides the flash-beep button and sets the wait
        /// cursor. Not busy reverses the three visibilities but leaves the cursor alone. IsBusy is
        /// set on the row at the list's current SelectedIndex.
        /// </summary>
        private void SetScannerItemState(int index, bool busy)
        {
            if (busy)
            {
                scannerDataBINDER.OnlineStatsScannerList[index].ShowActionProgress = Visibility.Visible;
                scannerDataBINDER.OnlineStatsScannerList[index].ShowActionInfoPanel  = Visibility.Visible;
                scannerDataBINDER.OnlineStatsScannerList[index].ShowFlashBeepButton = Visibility.Collapsed;
                Mouse.OverrideCursor = Cursors.Wait;
            }
            else
            {
                scannerDataBINDER.OnlineStatsScannerList[index].ShowActionProgress = Visibility.Collapsed;
                scannerDataBINDER.OnlineStatsScannerList[index].ShowActionInfoPanel = Visibility.Collapsed;
                scannerDataBINDER.OnlineStatsScannerList[index].ShowFlashBeepButton = Visibility.Visible;
            }

            scannerDataBINDER.OnlineStatsScannerList[StatsScannerList.SelectedIndex].IsBusy = busy;
        }

        /// <summary>
        /// Runs its body on the UI thread at Normal priority. Invalid, plugin-less, unreadable and
        /// no-image-settings states each show their own error dialog. Any other state loads the
        /// image settings and raises GoToDataViewContentText. Whatever the outcome, the selected
        /// row's busy indicators are cleared and the cursor is reset.
        /// </summary>
        void LoadDOM(object item)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                ScannerEx selItem = item as ScannerEx;
                
                DOMScannerObj = ApplicationManager.GetManager().GetScanner(selItem.Scanner);

                if (DOMScannerObj != null)
                {
                    if (DOMScannerObj.State == GlobalEnumerations.ScannerObjectStates.InvalidObject)
                    {
                        Mouse.OverrideCursor = Cursors.Arrow;
                        ShowInvalidConfigurationError("USB Connected scanner: " + selItem.Scanner.SerialNumber);
                    }
                    else if (DOMScannerObj.State == GlobalEnumerations.ScannerObjectStates.NoPluginAvailable)
                    {
                        Mouse.OverrideCursor = Cursors.Arrow;
                        ShowConfigurationPluginNotFoundError("USB Connected scanner: " + selItem.Scanner.SerialNumber);
                    }
                    else if (DOMScannerObj.State == GlobalEnumerations.ScannerObjectStates.NoImageSettingsAssociated
                          || DOMScannerObj.State == GlobalEnumerations.ScannerObjectStates.ConfigurationReadError)
                    {
                        Mouse.OverrideCursor = Cursors.Arrow;
                        ShowConfigurationReadError();
                    }
                    else
                    {
                        ApplicationManager.GetManager().GetImageSettingsOnly(DOMScannerObj);  
                        ApplicationManager.GetManager().SetStatsViewSelectedScanner(selectedScanner);                        
                        GoToDataViewContentText(GlobalEnumerations.DataViewState.Configuration, selItem, DOMScannerObj);
                    }
                }

                if (StatsScannerList.SelectedIndex >= 0)
                {
                    scannerDataBINDER.OnlineStatsScannerList[StatsScannerList.SelectedIndex].ShowActionProgress = Visibility.Collapsed;
                    scannerDataBINDER.OnlineStatsScannerList[StatsScannerList.SelectedIndex].ShowActionInfoPanel = Visibility.Collapsed;
                    scannerDataBINDER.OnlineStatsScannerList[StatsScannerList.SelectedIndex].ShowFlashBeepButton = Visibility.Visible;
                    scannerDataBINDER.OnlineStatsScannerList[StatsScannerList.SelectedIndex].IsBusy = false;
                }
                Mouse.OverrideCursor = Cursors.Arrow;
            }));
        }

        /// <summary>
        /// Keeps only the text after the last backslash. Split always returns at least one element,
        /// so input without a backslash, such as "USB Connected scanner: 1234", is passed through
        /// whole.
        /// </summary>
        private void ShowInvalidConfigurationError(string fileName)
        {
            string[] names;
            string finalName = string.Empty;
            names = fileName.Split('\\');
            if (names.Length > 0)
            {
                finalName = names[names.Length - 1];
            }

            MessageDialog md = new MessageDialog();
            md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.InvalidConfiguration, finalName);
            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();
            md = null;
        }
        /// <summary>
        /// Uses the same last-backslash-segment rule as ShowInvalidConfigurationError, but shows
        /// the no-plugin dialog.
        /// </summary>
        private void ShowConfigurationPluginNotFoundError(string fileName)
        {
            string[] names;
            string finalName = string.Empty;
            names = fileName.Split('\\');
            if (names.Length > 0)
            {
                finalName = names[names.Length - 1];
            }

            MessageDialog md = new MessageDialog();
            md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.NoPluginAvailable, finalName);
            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();
            md = null;
        }

        private void ShowConfigurationReadError()
        {
            MessageDialog md = new MessageDialog();
            md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ConfigurationReadError, null);
            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();
            md = null;
        }

        private void ShowNoPlugInAvailable(RSMScanner scanner)
        {
            MessageDialog md = new MessageDialog();
            md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.NoPlugInFile, scanner);
            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();

            md = null;
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, and selectedScanner is cleared to match.
        /// </summary>
        private void StatsScannerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (StatsScannerList.SelectedIndex == -1)
                selectedScanner = null;
            else
                selectedScanner = StatsScannerList.SelectedItem as ScannerEx;

            Mouse.OverrideCursor = Cursors.Arrow;
        }



        /// <summary>
        /// Opens a modal ConfigPopupDialog in PrintUSBBarcode mode, owned by the main window.
        /// </summary>
        private void btnPrintUSBBarcode_Click(object sender, RoutedEventArgs e)
        {
            ConfigPopupDialog reportDlg = new ConfigPopupDialog();
            reportDlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            reportDlg.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.PrintUSBBarcode, null);
            reportDlg.ShowDialog();
            reportDlg = null;
        }

        private void ShowBluetoothScannerRestrictionWarning()
        {
            MessageDialog md = new MessageDialog();
            md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.BluetoothScannerNotSupported, null);
            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();
            md = null;
        }

        private void ShowScannerBusyMessage()
        {
            MessageDialog md = new MessageDialog();
            md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ScannerBusyToReadData, null);
            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();
        }

    
        /// <summary>
        /// Does nothing when no row is selected. While the DSL tab is open, a scanner that the
        /// manager reports as busy is refused with a message. Otherwise the statistics are read
        /// into StatSC, and only the ValidObject state opens the master view; any other state is
        /// passed to ShowErrorStateMessage.
        /// </summary>
        private void StatsScannerList_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (StatsScannerList.SelectedIndex >= 0)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                ScannerEx scannerItem = this.StatsScannerList.SelectedItem as ScannerEx;
                RSMScanner scanner = scannerItem.Scanner;

                if (ApplicationManager.GetManager().IsDSLTabOpen)
                {
                    if (ApplicationManager.GetManager().IsScannerBusy(scannerItem.Model, scannerItem.SerialNumber))
                    {
                        ShowScannerBusyMessage();
                        Mouse.OverrideCursor = Cursors.Arrow;
                        return;
                    }
                }

                GlobalEnumerations.ScannerObjectStates scanSCState;
                DOMConfig = ApplicationManager.GetManager();
                scanSCState = DOMConfig.GetScannerStatistics(scanner, out StatSC);

                DOMConfig.GetSupportedPlugin(scanner);

                if (scanSCState == GlobalEnumerations.ScannerObjectStates.ValidObject)
                {
                    // The list is hidden rather than removed, and the master view is added on top
                    // of it inside StatsViewMainGrid.
                    gdStatsViewScannerList.Visibility = Visibility.Collapsed;
                    StatisticsMasterView smv = new StatisticsMasterView();
                    // Events from the master view are passed on to this control's own
                    // RefreshRecentFiles and StatTabNameChanged subscribers.
                    smv.RefreshRecentFiles += new StatisticsMasterView.RefreshRecentFileDelegate(SC_RefreshRecentFiles);
                    smv.StatTabNameUpdated += new StatisticsMasterView.UpdateStatTabNameDelegate(SC_StatTabNameUpdated);
                    
                    StatsMasterViewGrid = new Grid();
                    StatsMasterViewGrid.Children.Add(smv);
                    StatsViewMainGrid.Children.Add(StatsMasterViewGrid);

                    StatsScannerOpened = true;
                    
                    smv.LoadDOM(scanner);
                    Mouse.OverrideCursor = Cursors.Arrow;
                    ApplicationManager.GetManager().SetStatsViewSelectedScanner(scannerItem);
                    StatTabNameChanged("");
                }
                else
                {
                    ShowErrorStateMessage(scanSCState, scanner);
                    Mouse.OverrideCursor = Cursors.Arrow;
                }
            }
        }

        private void SC_RefreshRecentFiles()
        {
            RefreshRecentFiles();
        }

        private void SC_StatTabNameUpdated(string newname)
        {
            StatTabNameChanged(newname);
        }
        
        /// <summary>
        /// Only ConfigurationReadError, NoPluginAvailable and InvalidObject show a dialog, and only
        /// NoPluginAvailable passes the scanner as dialog data. Any other state shows nothing.
        /// </summary>
        private void ShowErrorStateMessage(GlobalEnumerations.ScannerObjectStates State, RSMScanner scanner)
        {
            MessageDialog md = new MessageDialog();
            switch (State)
            {
                case GlobalEnumerations.ScannerObjectStates.ConfigurationReadError:
                    md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ConfigurationReadError, null);
                    md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    md.ShowDialog();
                    md = null;
                    break;
                case GlobalEnumerations.ScannerObjectStates.NoPluginAvailable:
                    md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.NoPlugInFile, scanner);
                    md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    md.ShowDialog();
                    md = null;
                    break;
                case GlobalEnumerations.ScannerObjectStates.InvalidObject:
                    md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.InvalidConfiguration, null);
                    md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    md.ShowDialog();
                    md = null;
                    break;
                default:
                    md = null;
                    break;
            }
        }

        /// <summary>
        /// Builds NGGlobalActionsRoutedEventArgs carrying the action and its data, and raises
        /// NGActionRoutedEvent from this control so elements handling that routed event receive it.
        /// </summary>
        private void RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions GlobalAction, object Data)
        {
            NGGlobalActionsRoutedEventArgs arg = new NGGlobalActionsRoutedEventArgs();
            arg.ConfigMenuAction = GlobalAction;    // set event parameter.
            arg.DataObject = Data;
            arg.RoutedEvent = NGGlobalActionsRoutedEvents.NGActionRoutedEvent;
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// Shows a confirmation dialog whose data is the manager's comparison of the scanner's
        /// firmware with its latest plugin's firmware. A NOTIFICATION result is returned as is, and
        /// every other result is reported as CONFIRMATION.
        /// </summary>
        private GlobalEnumerations.MessageActionType ShowCompatiblePluginAvailable(RSMScanner scanner)
        {
            MessageDialog md = new MessageDialog();
            md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ConfirmOnlineScanUpdate, ApplicationManager.GetManager().CompareFirmware(scanner.Firmware, scanner.LatestPlugIn.Firmware));
            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();
            if (md.ActionType == GlobalEnumerations.MessageActionType.NOTIFICATION)
            {
                md = null;
                return GlobalEnumerations.MessageActionType.NOTIFICATION;
            }
            else
            {
                md = null;
                return GlobalEnumerations.MessageActionType.CONFIRMATION;
            }
        }

        /// <summary>
        /// When the plugin yields no scanner object, nothing happens. A scanner that lists
        /// Bluetooth among its communication modes marks the selected row busy and loads after a
        /// one-second timer delay; any other scanner goes straight to the configuration view.
        /// </summary>
        private void CreateDOM(ScannerPlugInVersion pluginObject, ScannerEx Item)
        {
            Scanner scanner = ApplicationManager.GetManager().GetScanner(pluginObject);

            bool isBT = false;

            if (scanner != null)
            {
                ApplicationManager.GetManager().RSMControl.DataViewSelectedScanner = Item.Scanner;

                for (int i = 0; i < scanner.SupportedCommunicationModes.Count; i++)
                {
                    if (scanner.SupportedCommunicationModes[i] == GlobalEnumerations.ScannerCommunicationMode.Bluetooth)
                        isBT = true;
                }

                if (isBT)
                {
                    SetScannerItemState(StatsScannerList.SelectedIndex, true);

                    // The timer and its Tick handler are created once and reused, so later calls
                    // restart the same timer instead of adding handlers.
                    if (timerGetParametersDispatch == null)
                    {
                        timerGetParametersDispatch = new DispatcherTimer();
                        timerGetParametersDispatch.Interval = TimeSpan.FromMilliseconds(1000);
                        timerGetParametersDispatch.Tick += new EventHandler(timerGetParameters_Tick);
                    }

                    timerGetParametersDispatch.Start();
                }
                else
                {
                    ApplicationManager.GetManager().SetStatsViewSelectedScanner(selectedScanner);
                    GoToDataViewContentText(GlobalEnumerations.DataViewState.Configuration, Item, scanner);
                }
            }
        }

        /// <summary>
        /// Stopping the timer first makes each Start produce exactly one load. If the selection was
        /// cleared during the delay, no load happens.
        /// </summary>
        void timerGetParameters_Tick(object sender, EventArgs e)
        {
            timerGetParametersDispatch.Stop();
            if (selectedScanner != null)
            {
                LoadDOM(selectedScanner);
            }
        }

        /// <summary>
        /// Return reuses the double-click handler, which does not read its event argument, so
        /// passing null is enough. Any other key goes to the base OnKeyUp.
        /// </summary>
        private void StatsScannerList_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                StatsScannerList_DoubleClick(sender, null);
            }
            else
            {
                base.OnKeyUp(e);
            }
        }

        #endregion

        /// <summary>
        /// Starts a scanner scan on a background worker and shows a modal wait dialog. ShowDialog
        /// blocks here until CreateBinder or NoScannersFound closes the dialog, that is until the
        /// scan reports progress or completes with a non-OK status.
        /// </summary>
        public void GetLocalScanner_ActivateWaitDialog()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Handlers are attached on every call and detached in
            // WaitDialogWorker_RunWorkerCompleted.
            WaitDialogWorker.DoWork += new DoWorkEventHandler(WaitDialogWorker_DoWork);
            WaitDialogWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WaitDialogWorker_RunWorkerCompleted);

            // The flag is set before the worker starts, so a scan that reports back quickly still
            // finds it set and closes the dialog.
            IsWaitDialogActive = true;

            waitDialog = new WaitAnimationDialog();
            waitDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;

            // The scan starts before ShowDialog blocks. Its progress and completion handlers call
            // Dispatcher.Invoke, which can only run once the UI thread processes its queue inside
            // the dialog's message loop.
            WaitDialogWorker.RunWorkerAsync();

            waitDialog.ShowDialog();

        }

        /// <summary>
        /// Runs on a worker thread and only starts the asynchronous scan with a fresh Guid. Scan
        /// results arrive later through the RSMControl events, not through this worker's result.
        /// </summary>
        private void WaitDialogWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ApplicationManager manager = ApplicationManager.GetManager();
            manager.RSMControl.GetLocalScannersAsync(Guid.NewGuid());
        }

        private void WaitDialogWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Removing a newly created delegate works because delegates compare equal when they
            // share the same target and method, so the handlers attached by
            // GetLocalScanner_ActivateWaitDialog are detached.
            WaitDialogWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(WaitDialogWorker_RunWorkerCompleted);
            WaitDialogWorker.DoWork -= new DoWorkEventHandler(WaitDialogWorker_DoWork);

        }


        private delegate void OnGetRSMScannerDelegate(ScannerEx arg);
        /// <summary>
        /// Dispatcher.Invoke takes a Delegate, so method groups such as NoScannersFound and
        /// CreateBinder are cast to these concrete parameterless delegate types before they are
        /// passed.
        /// </summary>
        private delegate void OnNoScannersFoundDelegate();
        private delegate void OnCreateBinderDelegate();
        private delegate void OnUpdate();
    }
}
