/*
 * Shows scanner statistics, read from a connected scanner or a saved file, and lets the user
 * refresh, reset, save, export, e-mail and print them. Each LoadDOM overload fills StatSC through
 * the ApplicationManager singleton, parses a layout Grid from a XAML file, then looks up, styles
 * and wires the grid's named controls, so the layout must load before any lookup. StatSC is shared
 * state: it is the grid's DataContext, refresh and reset replace it, and it is updated from the
 * notes box and header timestamp before every save, export, e-mail or print. Scanner found and
 * lost notifications toggle the refresh and reset links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Shapes;
using System.Windows.Threading;

using NGApplicationManager;
using NGStatisticsView;
using NGSolutionGlobals;
using NGDialogs;
using NGCompositeControls;
using NGScannerCommunication;
using System.IO;
using System.ComponentModel;



    namespace NGStatisticsView
    {

    public partial class StatisticsMasterView : UserControl, INotifyPropertyChanged
        {
        /// <summary>
        /// A serializable generic struct pairing a Key and a Value through settable
        /// auto-properties; being a value type, assigning it copies both members.
        /// </summary>
        [Serializable]
        public struct KeyaluePair<K, V>
        {
            public K Key { get; set; }
            public V Value { get; set; }
        }
        /// <summary>
        /// Display text of the statistics timestamp. Load and refresh build it as short date, a
        /// space, then short time; UpdateStatScannerObject instead copies the header text into it
        /// and parses that text back into StatSC.TimeStamp.
        /// </summary>
        String Date = "";
        /// <summary>
        /// Result of the last SaveScannerStatistics call. It starts at
        /// ExportStatisticsToCSVSuccess, which is also the value ucStatistics_SavetoPC treats as a
        /// successful save.
        /// </summary>
        GlobalEnumerations.IOReturnCodes ReturnCode = GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess; 
        /// <summary>
        /// State from the last GetScannerStatistics or RefreshScannerStatistics call; only
        /// GetScannerConfigurationStateSuccess counts as success, and any other state is passed to
        /// ShowErrorStateMessage.
        /// </summary>
        GlobalEnumerations.ScannerObjectStates ReturnState = GlobalEnumerations.ScannerObjectStates.GetScannerConfigurationStateSuccess;
        /// <summary>
        /// Starts as an empty Grid and is replaced by the grid parsed in LoadXAMLFileforStatistics.
        /// Every control lookup searches this grid, its DataContext is StatSC, and the print report
        /// receives it as StatData.
        /// </summary>
        public Grid grdToLoad = new Grid();

        /// <summary>
        /// Raises PropertyChanged for the named property; the null check skips raising when nothing
        /// has subscribed, which would otherwise throw NullReferenceException.
        /// </summary>
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Required by INotifyPropertyChanged; FirePropertyChanged is the only place in this class
        /// that raises it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Delegates and Events

        /// <summary>
        /// Private delegate types matching the StatisticsUpdates_ScannerFound and
        /// StatisticsUpdates_ScannerLost signatures, so the scanner arrays can be passed through
        /// Dispatcher.Invoke to the UI thread.
        /// </summary>
        private delegate void OnStatisticsUpdates_ScannerFound(RSMScanner[] Scanners);
        private delegate void OnStatisticsUpdates_ScannerLost(RSMScanner[] Scanners);
        /// <summary>
        /// Public delegate types for the three events raised after a successful save to the PC.
        /// </summary>
        public delegate void RefreshRecentFileDelegate();
        public delegate void UpdateStatFileTabNameDelegate(string name);
        public delegate void UpdateStatTabNameDelegate(string name);
        

        /// <summary>
        /// Raised after a successful save of a connected-scanner view with the saved file name
        /// without extension, or with an empty string when StatSC.Filename is empty.
        /// </summary>
        public event UpdateStatTabNameDelegate StatTabNameUpdated;
        /// <summary>
        /// Raised after a successful save of a file-backed view, with the new file name without
        /// extension; the header's file name text is updated at the same time.
        /// </summary>
        public event UpdateStatFileTabNameDelegate StatFileTabNameUpdated;
        /// <summary>
        /// Raised after every successful save, whether the view shows a connected scanner or a
        /// file. ucStatistics_SavetoPC calls it directly with no null check, so a handler must be
        /// attached before the first successful save.
        /// </summary>
        public event RefreshRecentFileDelegate RefreshRecentFiles;
        /// <summary>
        /// Identifier kept for whoever owns this view; it starts as Guid.Empty and changes only
        /// through the TabGUID setter.
        /// </summary>
        private Guid tabGUID = Guid.Empty;
        public Guid TabGUID
        {
            get { return tabGUID; }
            set { tabGUID = value;}
        }
       


        #endregion
        /// <summary>
        /// Expanders created by the field initializers. LoadControlInstances replaces each with the
        /// element found by name in the parsed layout; because the lookup uses "as", a name absent
        /// from the layout leaves the field null.
        /// </summary>
        public Expander ExpFrequentlyUsed = new Expander();
        public Expander ExpNotes = new Expander();
        public Expander ExpTimeandUsage = new Expander();
        public Expander ExpBarcodeDecodeCounters = new Expander();
        public Expander ExpLastScannedBarcode = new Expander();
        public Expander ExpCommFailure = new Expander();
        public Expander ExpIllumFailure = new Expander();
        public Expander ExpSensorCamInfo = new Expander();
        public Expander ExpScaleProblems = new Expander();
        public Expander ExpSensormatic = new Expander();
        public Expander ExpObjDet = new Expander();
        public Expander ExpScaleInfo = new Expander();
        public Expander ExpOtherStats = new Expander();
        public Expander ExpUninstrumentedStatistics = new Expander();
        /// <summary>
        /// The twelve category expanders that Expand All and the print report open and close
        /// together; the Frequently Used and Notes expanders are handled separately.
        /// LoadControlInstances appends to it on every call.
        /// </summary>
        public List<Expander> ExpList = new List<Expander>();
        /// <summary>
        /// Left-menu text blocks; Item_Expanded and Item_Collapsed bold or unbold each one whose
        /// text contains the expanded or collapsed expander's header.
        /// </summary>
        public List<TextBlock> LeftMenuItems = new List<TextBlock>();
        /// <summary>
        /// Statistics object for this view. It is reassigned through the out and ref parameters of
        /// the ApplicationManager calls, so code that needs the current statistics must read this
        /// field again after each such call.
        /// </summary>
        public StatScanner StatSC = new StatScanner(); 
        /// <summary>
        /// Link that toggles all expanders; its Text, "Expand All" or "Collapse All", is the toggle
        /// state read by ExpandAll_MouseLeftButtonDown, Item_Expanded and Item_Collapsed.
        /// </summary>
        public TextBlock ExpandAll = new TextBlock();
        /// <summary>
        /// Link that re-reads statistics from the scanner; like the reset links below it, it is
        /// enabled when the viewed scanner is found and disabled when it is lost.
        /// </summary>
        public TextBlock Refresh = new TextBlock();
        /// <summary>
        /// Per-category reset links; each click opens a confirmation dialog for one statistics
        /// group key between "1" and "13".
        /// </summary>
        public TextBlock ResetTimeandUsage = new TextBlock();
        public TextBlock ResetBarcodeDecodeCounter = new TextBlock();
        public TextBlock ResetLastScannedBarcode = new TextBlock();
        public TextBlock ResetCommFailure = new TextBlock();
        public TextBlock ResetIllumFailure = new TextBlock();
        public TextBlock ResetSensorCamInfo = new TextBlock();
        public TextBlock ResetScaleInfo = new TextBlock();
        public TextBlock ResetScaleProblems = new TextBlock();
        public TextBlock ResetSensormaticInfo = new TextBlock();
        public TextBlock ResetObjectDetection = new TextBlock();
        public TextBlock ResetOtherStats = new TextBlock();
        /// <summary>
        /// Notes editor. The literal "Type Here" doubles as the empty marker, checked in
        /// NotesBox_GotFocus, UpdateStatScannerObject and the print handler, so all of them must
        /// change together with the text set in SetButtonStylesAndHandlers.
        /// </summary>
        public TextBox NotesBox = new TextBox();
        /// <summary>
        /// Panel holding the reset-all action; clicking it opens the reset-all confirmation, and
        /// ShowResetAll toggles whether it is shown.
        /// </summary>
        public Border ResetAllBorder = new Border();
        /// <summary>
        /// Link whose Text, "Show Reset All" or "Hide Reset All", records whether ResetAllBorder is
        /// visible.
        /// </summary>
        public TextBlock ShowResetAll = new TextBlock();
        /// <summary>
        /// Left-menu entries; clicking one scrolls its expander into view and expands it. Category
        /// entries are made visible only when StatSC has the matching statistics group.
        /// </summary>
        public TextBlock tblFreqUsed = new TextBlock();
        public TextBlock tblNotes = new TextBlock();
        public TextBlock tblTimeAndUsage = new TextBlock();
        public TextBlock tblBarcodeDecodeCounters = new TextBlock();
        public TextBlock tblLastScannedBarcode = new TextBlock();
        public TextBlock tblCommFailure = new TextBlock();
        public TextBlock tblIllumFailure = new TextBlock();
        public TextBlock tblSenCamInfo = new TextBlock();
        public TextBlock tblScaleInfo = new TextBlock();
        public TextBlock tblScaleProblems = new TextBlock();
        public TextBlock tblSensormaticInfo = new TextBlock();
        public TextBlock tblObjDetection = new TextBlock();
        public TextBlock tblOtherStats = new TextBlock();
        public TextBlock tblUninstrumentedStatistics = new TextBlock();
        /// <summary>
        /// Scroll container of the layout; the menu handlers set its vertical offset and
        /// ShowResetAll scrolls it to the bottom.
        /// </summary>
        public ScrollViewer ExpScrollViewer = new ScrollViewer();
        /// <summary>
        /// Grid named UninstrumentedGrid in the parsed layout, assigned by LoadControlInstances.
        /// </summary>
        public Grid UninstrumentedGrid = new Grid();


        /// <summary>
        /// Scanner object the manager returns for the connected scanner; set only by
        /// LoadDOM(RSMScanner).
        /// </summary>
        public Scanner DOMScannerObj;
        /// <summary>
        /// ApplicationManager singleton set by either LoadDOM overload; refresh, reset and
        /// statistics reads go through it, so those handlers need a LoadDOM call first.
        /// </summary>
        public ApplicationManager DOMConfig;
        /// <summary>
        /// Scanner passed to LoadDOM(RSMScanner); both reset dialogs re-read statistics from it
        /// after a reset.
        /// </summary>
        public RSMScanner StatScannerObj;
        /// <summary>
        /// Display name from the second entry of the list given to LoadDOM(List&lt;String&gt;);
        /// shown as the header file name for file views and passed to some error dialogs.
        /// </summary>
        public String SelectedFileNameWithoutExtension = "";
        /// <summary>
        /// Sets lastSavedTimeStamp to one day after DateTime.MinValue before building the markup,
        /// so it matches no real statistics timestamp until a save stores one, and a
        /// connected-scanner save proposes a generated file name until then.
        /// </summary>
        public StatisticsMasterView()
            {
            lastSavedTimeStamp = DateTime.MinValue.AddDays(1);
            InitializeComponent();
            // Hides the main menu's own refresh item; this view refreshes through the Refresh link
            // in the parsed layout.
            ucStatistics.mniRefresh.Visibility = Visibility.Collapsed; 
            // When the header's timestamp changes, it is parsed straight into StatSC.TimeStamp
            // through UpdateStatScannerObject.
            ucStatisticsHeader.TimeStampChanged += new StatisticsHeader.TimeStampChangedDelegate(ucStatisticsHeader_TimeStampChanged); 
            }

        /// <summary>
        /// Copies the edited header timestamp and the current notes into StatSC.
        /// </summary>
        void ucStatisticsHeader_TimeStampChanged()
        {
            UpdateStatScannerObject();
        }

        #region Events

        /// <summary>
        /// Handler for the scanner control's ScannersFound event. Dispatcher.Invoke is synchronous,
        /// so the raising thread waits until the UI thread has run StatisticsUpdates_ScannerFound.
        /// </summary>
        public void ScannerFound(object sender, RSMScannerDiscoveryArgs e)
        {
            // Note that this NEEDS to be the 'System Idle' level, otherwise it can continue to
            // block other messages on the queue preventing the GUI from being responsive.  This
            // is important because if this application is communicating with scanners over a network
            // there could be many messages on the queue, each of which will take longer to process
            // (due to communication delays) than the rate at which they are queued.
            Dispatcher.Invoke(DispatcherPriority.SystemIdle, new OnStatisticsUpdates_ScannerFound(StatisticsUpdates_ScannerFound), e.Scanners);
        }


        /// <summary>
        /// Same marshalling as ScannerFound, for the ScannersLost event, ending in
        /// StatisticsUpdates_ScannerLost.
        /// </summary>
        public void ScannerLost(object sender, RSMScannerDiscoveryArgs e)
        {
            // Note that this NEEDS to be the 'System Idle' level, otherwise it can continue to
            // block other messages on the queue preventing the GUI from being responsive.  This
            // is important because if this application is communicating with scanners over a network
            // there could be many messages on the queue, each of which will take longer to process
            // (due to communication delays) than the rate at which they are queued.
            Dispatcher.Invoke(DispatcherPriority.SystemIdle, new OnStatisticsUpdates_ScannerLost(StatisticsUpdates_ScannerLost), e.Scanners);
        }

        /// <summary>
        /// Subscribes to the manager's scanner control; called near the end of each successful
        /// LoadDOM, after the links it will toggle have been looked up.
        /// </summary>
        public void StartListner()
        {
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersFound += new RSMScannerDiscoveryEventHandler(ScannerFound);
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersLost += new RSMScannerDiscoveryEventHandler(ScannerLost);
        }
        /// <summary>
        /// Unsubscribes both handlers. A new delegate for the same instance method compares equal
        /// to the subscribed one, so each -= removes one earlier subscription; each StartListner
        /// call needs its own StopListner.
        /// </summary>
        public void StopListner()
        {
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersFound -= new RSMScannerDiscoveryEventHandler(ScannerFound);
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersLost -= new RSMScannerDiscoveryEventHandler(ScannerLost);
        }



        /// <summary>
        /// Runs on the UI thread. Only a connected-scanner view reacts; a file view ignores
        /// discovery.
        /// </summary>
        private void StatisticsUpdates_ScannerFound(RSMScanner[] rsmScnrs)
        {
            if (StatSC.IsConnectedScanner == true)
            {
                // Returns at the first scanner whose model and serial number both equal the viewed
                // scanner's; for example, in an array of three scanners where the second matches,
                // the third is never compared.
                foreach (RSMScanner tmp in rsmScnrs)
                {
                    if (tmp.Model == StatSC.Scanner.Model && tmp.SerialNumber == StatSC.Scanner.SerialNumber)
                    {

                        // Hides the disconnected banner and re-enables refresh and every reset
                        // control, undoing StatisticsUpdates_ScannerLost.
                        ucStatisticsHeader.bdDisconnected.Visibility = Visibility.Hidden; 
                        Refresh.IsEnabled = true; 
                        ResetTimeandUsage.IsEnabled = true; 
                        ResetBarcodeDecodeCounter.IsEnabled = true; 
                        ResetLastScannedBarcode.IsEnabled = true; 
                        ResetCommFailure.IsEnabled = true; 
                        ResetIllumFailure.IsEnabled = true; 
                        ResetSensorCamInfo.IsEnabled = true; 
                        ResetScaleInfo.IsEnabled = true; 
                        ResetScaleProblems.IsEnabled = true; 
                        ResetSensormaticInfo.IsEnabled = true; 
                        ResetObjectDetection.IsEnabled = true; 
                        ResetOtherStats.IsEnabled = true;
                        ResetAllBorder.IsEnabled = true;
                        ShowResetAll.IsEnabled = true; 
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of StatisticsUpdates_ScannerFound: for a connected-scanner view, the first
        /// scanner matching on model and serial number shows the disconnected banner and disables
        /// refresh and every reset control, so neither can be started while the scanner is gone.
        /// </summary>
        private void StatisticsUpdates_ScannerLost(RSMScanner[] rsmScnrs)
        {


            if (StatSC.IsConnectedScanner == true)
            {
                foreach (RSMScanner tmp in rsmScnrs)
                {
                    if (tmp.Model == StatSC.Scanner.Model && tmp.SerialNumber == StatSC.Scanner.SerialNumber)
                    {

                        ucStatisticsHeader.bdDisconnected.Visibility = Visibility.Visible; 
                        Refresh.IsEnabled = false; 
                         ResetTimeandUsage.IsEnabled = false; 
                         ResetBarcodeDecodeCounter.IsEnabled = false; 
                         ResetLastScannedBarcode.IsEnabled = false; 
                         ResetCommFailure.IsEnabled = false;  
                         ResetIllumFailure.IsEnabled = false; 
                         ResetSensorCamInfo.IsEnabled = false; 
                         ResetScaleInfo.IsEnabled = false; 
                         ResetScaleProblems.IsEnabled = false; 
                         ResetSensormaticInfo.IsEnabled = false; 
                         ResetObjectDetection.IsEnabled = false; 
                         ResetOtherStats.IsEnabled = false;
                         ResetAllBorder.IsEnabled = false;
                         ShowResetAll.IsEnabled = false; 
                         return;
                    }
                }
            }
        }

        #endregion

        #region Private Event Functions
        /// <summary>
        /// Loads statistics from a connected scanner. StatScannerObj is kept for later reset
        /// reloads, and GetScannerStatistics fills StatSC through its out parameter.
        /// </summary>
        public void LoadDOM(RSMScanner scanner)
            {
            this.StatScannerObj = scanner; 
            DOMConfig = ApplicationManager.GetManager();
            DOMScannerObj = DOMConfig.GetScanner(scanner);

            ReturnState = DOMConfig.GetScannerStatistics(StatScannerObj,out  StatSC);
            if (ReturnState == GlobalEnumerations.ScannerObjectStates.GetScannerConfigurationStateSuccess)
                {
            // On success the header binds to the whole StatSC. Order matters below: the layout
            // grid must exist before LoadControlInstances searches it, SetHeader must follow the
            // lookups because it changes the layout's Refresh and ShowResetAll links, and
            // StartListner comes after both.
            ucStatisticsHeader.Visibility = Visibility.Visible;
                ucStatistics.Visibility = Visibility.Visible;
                 ucStatisticsHeader.DataContext =StatSC;
                LoadXAMLFileforStatistics();
                LoadControlInstances();
                SetHeader(); 
                StartListner();
                // Date uses a space between date and time while the header text uses a comma and a
                // space; UpdateStatScannerObject later parses the header form, not Date's.
                Date = StatSC.TimeStamp.ToShortDateString() +" "+ StatSC.TimeStamp.ToShortTimeString();
                ucStatisticsHeader.tblTimeStamp.Text =StatSC.TimeStamp.ToShortDateString() + ", " +StatSC.TimeStamp.ToShortTimeString(); 
                }
            else
                {
                // On failure both the header and the main menu are hidden, so a failed view shows
                // only the error dialog.
                ucStatistics.Visibility = Visibility.Hidden;
                ucStatisticsHeader.Visibility = Visibility.Hidden;
                ShowErrorStateMessage(ReturnState);
                }
            }

        /// <summary>
        /// Loads statistics from a file. Entry 0 is the file path, entry 1 the display name and
        /// entry 2 an optional timestamp text; the list needs at least two entries, and three when
        /// the load succeeds, or indexing throws ArgumentOutOfRangeException.
        /// </summary>
        public void LoadDOM(List<String> FileName)
            {
            
            DOMConfig = ApplicationManager.GetManager();

            // A null or empty display name keeps the previous SelectedFileNameWithoutExtension.
            if (FileName[1] != null && FileName[1] != "")
                  {
                  SelectedFileNameWithoutExtension = FileName[1]; 
                  }

            // A null or empty path loads nothing and leaves the control's visibility as it was.
            if (FileName[0] != null&&FileName[0] != "")
                {
                ReturnState = DOMConfig.GetScannerStatistics(FileName[0],out StatSC);
                if (ReturnState == GlobalEnumerations.ScannerObjectStates.GetScannerConfigurationStateSuccess)
                    {
                    ucStatisticsHeader.Visibility = Visibility.Visible;
                    ucStatistics.Visibility = Visibility.Visible;

                    // The header first binds to StatSC.Scanner; SetHeader rebinds it to StatSC
                    // when the statistics are not from a connected scanner.
                    ucStatisticsHeader.DataContext = StatSC.Scanner;
                    LoadXAMLFileforStatistics();
                    LoadControlInstances();
                    SetHeader();


                    // A supplied timestamp text overrides the one stored in the file: it is shown
                    // in the header, and UpdateStatScannerObject parses it into StatSC.TimeStamp,
                    // marking IsSavedToPC false when it differs from the stored value.
                    if (FileName[2] != null && FileName[2] != "")
                          {
                       
                           Date = FileName[2];
                           ucStatisticsHeader.tblTimeStamp.Text = FileName[2];
                           UpdateStatScannerObject(); 
                          }
                      else
                          {
                              // Without timestamp text, the file's own timestamp is shown in the
                              // same two formats as in the connected-scanner load.
                              Date = StatSC.TimeStamp.ToShortDateString() + " " + StatSC.TimeStamp.ToShortTimeString();
                              ucStatisticsHeader.tblTimeStamp.Text = StatSC.TimeStamp.ToShortDateString() + ", " + StatSC.TimeStamp.ToShortTimeString(); 
                          }

                     // File views still subscribe, but the found and lost handlers ignore them
                     // unless StatSC.IsConnectedScanner is true.
                     StartListner();
                     
                    }
                else
                    {
                    ucStatistics.Visibility = Visibility.Hidden;
                    ucStatisticsHeader.Visibility = Visibility.Hidden;
                    ShowErrorStateMessage(ReturnState); 
                    }
                }
            }

        /// <summary>
        /// Chooses the header layout from StatSC.IsConnectedScanner. A connected view shows a fixed
        /// heading and the refresh and show-reset-all links; a file view shows the file name and
        /// the edit link, and hides those two links.
        /// </summary>
        private void SetHeader()
        {

            if (StatSC.IsConnectedScanner == true)
            {//Scanner
                ucStatisticsHeader.tblHeading.Text = "Connected Scanner Content";
                ucStatisticsHeader.tblFileName.Visibility = Visibility.Hidden;
                ucStatisticsHeader.tblEdit.Visibility = Visibility.Hidden;

                Refresh.Visibility = Visibility.Visible; 
                ShowResetAll.Visibility = Visibility.Visible; 
            }
            else
            {//file


                ucStatisticsHeader.tblHeading.Text = "Filename:";
                ucStatisticsHeader.tblFileName.Visibility = Visibility.Visible;
                ucStatisticsHeader.tblFileName.Text = SelectedFileNameWithoutExtension;
                ucStatisticsHeader.tblEdit.Visibility = Visibility.Visible;
                // Rebinds the header to the whole statistics object for file views, replacing the
                // StatSC.Scanner binding set by LoadDOM(List<String>).
                ucStatisticsHeader.DataContext = StatSC;
               
                // Hidden, not Collapsed, so the links still take their place in the layout.
                Refresh.Visibility = Visibility.Hidden;
                ShowResetAll.Visibility = Visibility.Hidden;

            }
        }

        #region Dynamic Loading

        /// <summary>
        /// Purpose: Load the STATLayoutDef.xaml from the application data folder
        /// </summary>
        public void LoadXAMLFileforStatistics()
            {
            // The path is Paths.ApplicationData plus a fixed relative folder and file name. Only
            // FileNotFoundException is caught: then nothing is added and grdToLoad keeps its
            // previous instance, whose named lookups return null. Other failures, such as
            // DirectoryNotFoundException or a XAML parse error, reach the caller.
            try
                {
               
                FileStream s = new FileStream(Paths.ApplicationData + "\\Specifications\\STAT\\STATLayoutDef.xaml", FileMode.Open, FileAccess.Read); 
  
              
            grdToLoad.Height = double.NaN;
               
            grdToLoad.Width = double.NaN;
            // XamlReader.Load builds the element tree from the stream; the cast throws
            // InvalidCastException when the file's root element is not a Grid.
            grdToLoad = (Grid)XamlReader.Load(s);
           
           
            // Bindings in the layout resolve against StatSC from here on.
            grdToLoad.DataContext = StatSC;

            // The parsed grid appears only once it is a child of StatisticsMainGrid.
            StatisticsMainGrid.Children.Add(grdToLoad);
         
                // XamlReader.Load parses synchronously, so the stream is no longer needed here.
                s.Close(); 

                }
            catch (FileNotFoundException) { }
            }



        /// <summary>
        /// Binds the control fields to named elements of the parsed grid, fills the extra
        /// statistics lists, then styles and wires everything. It must run after
        /// LoadXAMLFileforStatistics, and SetExpanderWarningIcon and SetButtonStylesAndHandlers
        /// then dereference these fields, so every name looked up is expected in the layout.
        /// </summary>
        private void LoadControlInstances()
            {
            ExpFrequentlyUsed = LogicalTreeHelper.FindLogicalNode(grdToLoad, "FrequentlyUsedExpander") as Expander;
            ExpNotes = LogicalTreeHelper.FindLogicalNode(grdToLoad, "NotesExpander") as Expander;
            ExpTimeandUsage = LogicalTreeHelper.FindLogicalNode(grdToLoad, "TimeAndUsageExpander") as Expander;
            ExpBarcodeDecodeCounters = LogicalTreeHelper.FindLogicalNode(grdToLoad, "BarcodeDecodeCounterExpander") as Expander;
            ExpLastScannedBarcode = LogicalTreeHelper.FindLogicalNode(grdToLoad, "LastScannedBarcodeExpander") as Expander;
            ExpCommFailure = LogicalTreeHelper.FindLogicalNode(grdToLoad, "CommFailureExpander") as Expander;
            ExpIllumFailure = LogicalTreeHelper.FindLogicalNode(grdToLoad, "IllumFailureExpander") as Expander;
            ExpSensorCamInfo = LogicalTreeHelper.FindLogicalNode(grdToLoad, "SensorCamInfoExpander") as Expander;
            ExpScaleInfo = LogicalTreeHelper.FindLogicalNode(grdToLoad, "ScaleInfoExpander") as Expander;
            ExpScaleProblems = LogicalTreeHelper.FindLogicalNode(grdToLoad, "ScaleProblemsExpander") as Expander;
            ExpSensormatic = LogicalTreeHelper.FindLogicalNode(grdToLoad, "SensormaticExpander") as Expander;
            ExpObjDet = LogicalTreeHelper.FindLogicalNode(grdToLoad, "ObjectDetExpander") as Expander;
            ExpOtherStats = LogicalTreeHelper.FindLogicalNode(grdToLoad, "OtherDiagExpander") as Expander;
            ExpUninstrumentedStatistics = LogicalTreeHelper.FindLogicalNode(grdToLoad, "UninstrumentedStatisticsExpander") as Expander;
            // ExpList collects the twelve category expanders; Frequently Used and Notes are left
            // out and handled one by one by Expand All and the print handler.
            ExpList.Add(ExpTimeandUsage);
            ExpList.Add(ExpBarcodeDecodeCounters);
            ExpList.Add(ExpLastScannedBarcode);
            ExpList.Add(ExpCommFailure);
            ExpList.Add(ExpIllumFailure);
            ExpList.Add(ExpSensorCamInfo);
            ExpList.Add(ExpScaleInfo);
            ExpList.Add(ExpScaleProblems);
            ExpList.Add(ExpSensormatic);
            ExpList.Add(ExpObjDet);
            ExpList.Add(ExpOtherStats);
            ExpList.Add(ExpUninstrumentedStatistics);
            // Link and reset controls; these names must match the x:Name or Name values in the
            // layout file.
            ExpandAll = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblExpandAll") as TextBlock;
            Refresh = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblRefresh") as TextBlock;
            ResetTimeandUsage = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetTimeAndUsage") as TextBlock;
            ResetBarcodeDecodeCounter = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetBarcodeDecodeCounter") as TextBlock;
            ResetLastScannedBarcode = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetLastScannedBarcode") as TextBlock;
            ResetCommFailure = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetCommFailure") as TextBlock;
            ResetIllumFailure = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetIllumFailure") as TextBlock;
            ResetSensorCamInfo = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetSensorCamInfo") as TextBlock;
            ResetScaleInfo = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetScaleInfo") as TextBlock;
            ResetScaleProblems = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetScaleProblems") as TextBlock;
            ResetSensormaticInfo = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetSensormatic") as TextBlock;
            ResetObjectDetection = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetObjectDet") as TextBlock;
            ResetOtherStats = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tbkResetOtherStats") as TextBlock;
            NotesBox = LogicalTreeHelper.FindLogicalNode(grdToLoad, "NotesBox") as TextBox;
            ResetAllBorder = LogicalTreeHelper.FindLogicalNode(grdToLoad, "ResetAllBorder") as Border;
            ShowResetAll = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblResetAll") as TextBlock;
            tblFreqUsed = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblFreqUsed") as TextBlock;
            tblNotes = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblNotes") as TextBlock;
            tblTimeAndUsage = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblTimeAndUsage") as TextBlock;
            tblBarcodeDecodeCounters = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblBarcodeDecodeCounters") as TextBlock;
            tblLastScannedBarcode = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblLastScannedBarcode") as TextBlock;
            tblCommFailure = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblCommFailure") as TextBlock;
            tblIllumFailure = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblIllumFailure") as TextBlock;
            tblSenCamInfo = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblSenCamInfo") as TextBlock;
            tblScaleInfo = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblScaleInfo") as TextBlock;
            tblScaleProblems = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblScaleProblems") as TextBlock;
            tblSensormaticInfo = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblSensormaticInfo") as TextBlock;
            tblObjDetection = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblObjDetection") as TextBlock;
            tblOtherStats = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblOtherStats") as TextBlock;
            tblUninstrumentedStatistics = LogicalTreeHelper.FindLogicalNode(grdToLoad, "tblUninstrumentedStatistics") as TextBlock;
            // Left-menu text blocks searched by Item_Expanded and Item_Collapsed.
            LeftMenuItems.Add(tblFreqUsed); 
            LeftMenuItems.Add(tblNotes);
            LeftMenuItems.Add(tblTimeAndUsage);
            LeftMenuItems.Add(tblTimeAndUsage);
            LeftMenuItems.Add(tblBarcodeDecodeCounters);
            LeftMenuItems.Add(tblLastScannedBarcode);
            LeftMenuItems.Add(tblCommFailure);
            LeftMenuItems.Add(tblIllumFailure);
            LeftMenuItems.Add(tblSenCamInfo);
            LeftMenuItems.Add(tblScaleInfo);
            LeftMenuItems.Add(tblScaleProblems);
            LeftMenuItems.Add(tblSensormaticInfo);
            LeftMenuItems.Add(tblObjDetection);
            LeftMenuItems.Add(tblOtherStats);
            LeftMenuItems.Add(tblUninstrumentedStatistics);
            ExpScrollViewer =LogicalTreeHelper.FindLogicalNode(grdToLoad, "scrlvwrStatsLayout") as ScrollViewer;
            UninstrumentedGrid = LogicalTreeHelper.FindLogicalNode(grdToLoad, "UninstrumentedGrid") as Grid;
            // Two parallel stack panels: one for the IDs of statistics without a known group, one
            // for their display values.
            StackPanel OtherList1 = LogicalTreeHelper.FindLogicalNode(grdToLoad, "OtherList1") as StackPanel;
            StackPanel OtherList2 = LogicalTreeHelper.FindLogicalNode(grdToLoad, "OtherList2") as StackPanel;

            // Each StatItem in StatisticsUnknown adds one label to each panel, so row n of the ID
            // column lines up with row n of the value column; three unknown items give three
            // labels in each panel, and an empty dictionary leaves both panels as the layout
            // defines them.
            foreach (StatItem item in StatSC.StatisticsUnknown.Values)
            {
                Label idLabel = new Label();
                idLabel.Content = item.ID;
                OtherList1.Children.Add(idLabel);
                Label valueLabel = new Label();
                valueLabel.Content = item.DisplayValue;
                OtherList2.Children.Add(valueLabel);
            }

            // Styling and handlers come after every lookup because both methods use the fields
            // assigned above.
            SetExpanderWarningIcon();
            SetButtonStylesAndHandlers(); 

            // Connects the main menu's export, save, e-mail and print commands to this view.
            ucStatistics.ExportToCSV += new StatisticsMainMenu.ExportToCSVDelegate(ucStatistics_ExportToCSV); 
            ucStatistics.SavetoPC += new StatisticsMainMenu.SavetoPCDelegate(ucStatistics_SavetoPC);
            ucStatistics.SendEmail += new StatisticsMainMenu.SendEmailDelegate(ucStatistics_SendEmail); 
            ucStatistics.PrintStatReport += new StatisticsMainMenu.PrintStatReportDelegate(ucStatistics_PrintStatReport); 
            }

        /// <summary>
        /// Styles the Frequently Used and Notes expanders, then walks StatSC.StatisticsGroups and,
        /// for each known group key, makes the category's expander and menu entry visible, applies
        /// the expander style and attaches the expand and collapse handlers.
        /// </summary>
        private void SetExpanderWarningIcon()
        {
                     
            ExpFrequentlyUsed.Style = (Style)FindResource("StatsViewExpander");
            ExpFrequentlyUsed.Expanded += new RoutedEventHandler(Item_Expanded);
            ExpFrequentlyUsed.Collapsed += new RoutedEventHandler(Item_Collapsed);
            ExpNotes.Style = (Style)FindResource("StatsViewExpander");
            ExpNotes.Expanded += new RoutedEventHandler(Item_Expanded);
            ExpNotes.Collapsed += new RoutedEventHandler(Item_Collapsed);

            // Populate whole page
            foreach (KeyValuePair<string, StatGroup> tmp in StatSC.StatisticsGroups)
                {

                // Keys are group numbers as strings. "1", "2", "4" to "11", "13" and "99" have
                // expanders; any other key falls to default and shows nothing. A category whose
                // key is absent keeps the visibility the layout gives it and gets no expand
                // handlers.
                switch (tmp.Key) //StatGroupNum
                    {
                    case "1":
                        ExpTimeandUsage.Visibility = Visibility.Visible;
                        tblTimeAndUsage.Visibility = Visibility.Visible;
                        ExpTimeandUsage.Style = (Style)FindResource("StatsViewExpander");
                        ExpTimeandUsage.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpTimeandUsage.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "2":
                        tblBarcodeDecodeCounters.Visibility = Visibility.Visible;
                        ExpBarcodeDecodeCounters.Visibility = Visibility.Visible;
                        ExpBarcodeDecodeCounters.Style = (Style)FindResource("StatsViewExpander");
                        ExpBarcodeDecodeCounters.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpBarcodeDecodeCounters.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "4":
                        tblLastScannedBarcode.Visibility = Visibility.Visible;
                        ExpLastScannedBarcode.Visibility = Visibility.Visible;
                        ExpLastScannedBarcode.Style = (Style)FindResource("StatsViewExpander");
                        ExpLastScannedBarcode.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpLastScannedBarcode.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "5":
                        tblCommFailure.Visibility = Visibility.Visible;
                        ExpCommFailure.Visibility = Visibility.Visible;
                        ExpCommFailure.Style = (Style)FindResource("StatsViewExpander");
                        ExpCommFailure.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpCommFailure.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "6":
                        tblIllumFailure.Visibility = Visibility.Visible;
                        ExpIllumFailure.Visibility = Visibility.Visible;
                        ExpIllumFailure.Style = (Style)FindResource("StatsViewExpander");
                        ExpIllumFailure.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpIllumFailure.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "7":
                        tblSenCamInfo.Visibility = Visibility.Visible;
                        ExpSensorCamInfo.Visibility = Visibility.Visible;
                        ExpSensorCamInfo.Style = (Style)FindResource("StatsViewExpander");
                        ExpSensorCamInfo.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpSensorCamInfo.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "8":
                        tblScaleInfo.Visibility = Visibility.Visible;
                        ExpScaleInfo.Visibility = Visibility.Visible;
                        ExpScaleInfo.Style = (Style)FindResource("StatsViewExpander");
                        ExpScaleInfo.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpScaleInfo.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "9":
                        tblScaleProblems.Visibility = Visibility.Visible;
                        ExpScaleProblems.Visibility = Visibility.Visible;
                        ExpScaleProblems.Style = (Style)FindResource("StatsViewExpander");
                        ExpScaleProblems.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpScaleProblems.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "10":
                        tblSensormaticInfo.Visibility = Visibility.Visible;
                        ExpSensormatic.Visibility = Visibility.Visible;
                        ExpSensormatic.Style = (Style)FindResource("StatsViewExpander");
                        ExpSensormatic.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpSensormatic.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "11":
                        tblObjDetection.Visibility = Visibility.Visible;
                        ExpObjDet.Visibility = Visibility.Visible;
                        ExpObjDet.Style = (Style)FindResource("StatsViewExpander");
                        ExpObjDet.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpObjDet.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "13":
                        tblOtherStats.Visibility = Visibility.Visible;
                        ExpOtherStats.Visibility = Visibility.Visible;
                        ExpOtherStats.Style = (Style)FindResource("StatsViewExpander");
                        ExpOtherStats.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpOtherStats.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    case "99":
                        tblUninstrumentedStatistics.Visibility = Visibility.Visible;
                        ExpUninstrumentedStatistics.Visibility = Visibility.Visible;
                        ExpUninstrumentedStatistics.Style = (Style)FindResource("StatsViewExpander");
                        ExpUninstrumentedStatistics.Expanded += new RoutedEventHandler(Item_Expanded);
                        ExpUninstrumentedStatistics.Collapsed += new RoutedEventHandler(Item_Collapsed);
                        break;
                    default:
                        break;
                    }
                }
        }

        /// <summary>
        /// Shared handler for the Expanded event of every wired expander. Any single expand
        /// switches the Expand All link to its collapse form, even while other categories are still
        /// closed.
        /// </summary>
        private void Item_Expanded(object sender, RoutedEventArgs e)
            {
            if (ExpandAll.Text == "Expand All")
                {
                ExpandAll.Text = "Collapse All";
                ExpandAll.ToolTip = "Click on Collapse to close all categories";
                }
           // e.OriginalSource is the expander that was expanded; its Header must be a string, or
           // the cast throws.
           Expander SelectedExpander = e.OriginalSource as Expander;
           
            foreach(TextBlock TB in LeftMenuItems)
            {
                // Asterisks are trimmed from both ends of the header, then matched as a substring.
                // For a header "Scale Info*" the search text is "Scale Info", so every menu entry
                // whose text contains it is bolded.
                if (TB.Text.Contains(((string)SelectedExpander.Header).Trim('*')))
                    {
                    TB.FontWeight = FontWeights.Bold;
                    }


            }

            }

        /// <summary>
        /// Reverse of Item_Expanded: any collapse switches the link back to "Expand All" and sets
        /// matching menu entries to normal weight.
        /// </summary>
        private void Item_Collapsed(object sender, RoutedEventArgs e)
            {
            if (ExpandAll.Text == "Collapse All")
                {
                ExpandAll.Text = "Expand All";
                ExpandAll.ToolTip = "Click on Expand to open all categories";
                }
            Expander SelectedExpander = e.OriginalSource as Expander;

            foreach (TextBlock TB in LeftMenuItems)
            {
                if (TB.Text.Contains(((string)SelectedExpander.Header).Trim('*')))
                {
                    TB.FontWeight = FontWeights.Normal;
                }


            }
            }

        /// <summary>
        /// Applies styles from resources, fills the notes box and attaches click handlers.
        /// FindResource throws ResourceReferenceKeyNotFoundException when a key is missing, so
        /// every style name used here must exist in the reachable resources.
        /// </summary>
        private void SetButtonStylesAndHandlers()
        {
            ExpandAll.Style = (Style)FindResource("LinkButton");
            Refresh.Style = (Style)FindResource("LinkButton");
            ResetTimeandUsage.Style = (Style)FindResource("LinkButton");
            ResetBarcodeDecodeCounter.Style = (Style)FindResource("LinkButton");
            ResetLastScannedBarcode.Style = (Style)FindResource("LinkButton");
            ResetCommFailure.Style = (Style)FindResource("LinkButton");
            ResetIllumFailure.Style = (Style)FindResource("LinkButton");
            ResetSensorCamInfo.Style = (Style)FindResource("LinkButton");
            ResetScaleInfo.Style = (Style)FindResource("LinkButton");
            ResetScaleProblems.Style = (Style)FindResource("LinkButton");
            ResetSensormaticInfo.Style = (Style)FindResource("LinkButton");
            ResetObjectDetection.Style = (Style)FindResource("LinkButton");
            ResetOtherStats.Style = (Style)FindResource("LinkButton");
            ResetAllBorder.Style = (Style)FindResource("ResetBorderStyle");
           

            tblFreqUsed.Style = (Style)FindResource("LeftMenuItemStyle");
            tblNotes.Style = (Style)FindResource("LeftMenuItemStyle");
            tblTimeAndUsage.Style = (Style)FindResource("LeftMenuItemStyle");
            tblBarcodeDecodeCounters.Style = (Style)FindResource("LeftMenuItemStyle");
            tblLastScannedBarcode.Style = (Style)FindResource("LeftMenuItemStyle");
            tblCommFailure.Style = (Style)FindResource("LeftMenuItemStyle");
            tblIllumFailure.Style = (Style)FindResource("LeftMenuItemStyle");
            tblSenCamInfo.Style = (Style)FindResource("LeftMenuItemStyle");
            tblScaleInfo.Style = (Style)FindResource("LeftMenuItemStyle");
            tblScaleProblems.Style = (Style)FindResource("LeftMenuItemStyle");
            tblSensormaticInfo.Style = (Style)FindResource("LeftMenuItemStyle");
            tblObjDetection.Style = (Style)FindResource("LeftMenuItemStyle");
            tblOtherStats.Style = (Style)FindResource("LeftMenuItemStyle");
            tblUninstrumentedStatistics.Style = (Style)FindResource("LeftMenuItemStyle");
            ShowResetAll.Style = (Style)FindResource("LeftMenuItemStyle"); 
            // Stored notes show with the normal notes style; null or empty notes show the "Type
            // Here" watermark in light gray with the watermark style.
            if (StatSC.Notes != null&&StatSC.Notes!="")
                {
            NotesBox.Style = (Style)FindResource("NotesTextBox"); 
                NotesBox.Text = StatSC.Notes; 
                }
           else
                {
                NotesBox.Text = "Type Here"; 
                NotesBox.Foreground = Brushes.LightGray; 
            NotesBox.Style = (Style)FindResource("NotesTextBoxWaterMark");
                }
            // Links and menu entries react to a left mouse button press rather than a full click.
            ExpandAll.MouseLeftButtonDown += new MouseButtonEventHandler(ExpandAll_MouseLeftButtonDown);
            Refresh.MouseLeftButtonDown += new MouseButtonEventHandler(Refresh_MouseLeftButtonDown);
            ResetTimeandUsage.MouseLeftButtonDown +=  new MouseButtonEventHandler(ResetTimeandUsage_MouseLeftButtonDown);
            ResetBarcodeDecodeCounter.MouseLeftButtonDown  +=  new MouseButtonEventHandler(ResetBarcodeDecodeCounter_MouseLeftButtonDown);
            ResetLastScannedBarcode.MouseLeftButtonDown  +=  new MouseButtonEventHandler(ResetLastScannedBarcode_MouseLeftButtonDown);
            ResetCommFailure.MouseLeftButtonDown +=  new MouseButtonEventHandler(ResetCommFailure_MouseLeftButtonDown);
            ResetIllumFailure.MouseLeftButtonDown  +=  new MouseButtonEventHandler(ResetIllumFailure_MouseLeftButtonDown);
            ResetSensorCamInfo.MouseLeftButtonDown +=  new MouseButtonEventHandler(ResetSensorCamInfo_MouseLeftButtonDown);
            ResetScaleInfo.MouseLeftButtonDown +=  new MouseButtonEventHandler(ResetScaleInfo_MouseLeftButtonDown);
            ResetScaleProblems.MouseLeftButtonDown +=  new MouseButtonEventHandler(ResetScaleProblems_MouseLeftButtonDown);
            ResetSensormaticInfo.MouseLeftButtonDown +=  new MouseButtonEventHandler(ResetSensormaticInfo_MouseLeftButtonDown);
            ResetObjectDetection.MouseLeftButtonDown +=  new MouseButtonEventHandler(ResetObjectDetection_MouseLeftButtonDown);
            ResetOtherStats.MouseLeftButtonDown +=  new MouseButtonEventHandler(ResetOtherStats_MouseLeftButtonDown);
            ResetAllBorder.MouseLeftButtonDown += new MouseButtonEventHandler(ResetAllBorder_MouseLeftButtonDown);
            ShowResetAll.MouseLeftButtonDown += new MouseButtonEventHandler(ShowResetAll_MouseLeftButtonDown);
             tblFreqUsed.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblFreqUsed_MouseLeftButtonDown);
            tblNotes.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblNotes_MouseLeftButtonDown);
            tblTimeAndUsage.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblTimeAndUsage_MouseLeftButtonDown);
            tblBarcodeDecodeCounters.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblBarcodeDecodeCounters_MouseLeftButtonDown);
            tblLastScannedBarcode.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblLastScannedBarcode_MouseLeftButtonDown);
            tblCommFailure.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblCommFailure_MouseLeftButtonDown);
            tblIllumFailure.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblIllumFailure_MouseLeftButtonDown);
            tblSenCamInfo.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblSenCamInfo_MouseLeftButtonDown);
            tblScaleInfo.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblScaleInfo_MouseLeftButtonDown);
            tblScaleProblems.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblScaleProblems_MouseLeftButtonDown);
            tblSensormaticInfo.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblSensormaticInfo_MouseLeftButtonDown);
            tblObjDetection.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblObjDetection_MouseLeftButtonDown);
            tblOtherStats.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblOtherStats_MouseLeftButtonDown);
            tblUninstrumentedStatistics.MouseLeftButtonDown +=  new MouseButtonEventHandler(tblUninstrumentedStatistics_MouseLeftButtonDown);
            // Clearing the watermark on focus keeps it from being typed into.
            NotesBox.GotFocus += new RoutedEventHandler(NotesBox_GotFocus); 
        }

        /// <summary>
        /// Clears the watermark when the box gets focus and switches to black text. Nothing puts it
        /// back when focus leaves, so an empty box stays empty and is stored as empty notes.
        /// </summary>
        private void NotesBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (NotesBox.Text == "Type Here")
            {
                NotesBox.Text = ""; 
                NotesBox.Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// Scrolls the layout to the expander and opens it. TranslatePoint gives the expander's top
        /// relative to its immediate visual parent, so the offset lands on the expander only when
        /// that parent's top is the top of the scrolled content. Expanding also runs Item_Expanded
        /// when the expander was wired for its group.
        /// </summary>
        private void tblUninstrumentedStatistics_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpUninstrumentedStatistics) as UIElement;
            System.Windows.Point relativePoint = ExpUninstrumentedStatistics.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpUninstrumentedStatistics.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "13" expander. Its handlers are attached only when
        /// group "13" exists, so otherwise no menu entry is bolded.
        /// </summary>
        private void tblOtherStats_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpOtherStats) as UIElement;
            System.Windows.Point relativePoint = ExpOtherStats.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpOtherStats.IsExpanded = true; 

            }

        /// <summary>
        /// Same scroll and expand for the group "11" expander.
        /// </summary>
        private void tblObjDetection_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpObjDet) as UIElement;
            System.Windows.Point relativePoint = ExpObjDet.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpObjDet.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "10" expander.
        /// </summary>
        private void tblSensormaticInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpSensormatic) as UIElement;
            System.Windows.Point relativePoint = ExpSensormatic.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpSensormatic.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "9" expander.
        /// </summary>
        private void tblScaleProblems_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpScaleProblems) as UIElement;
            System.Windows.Point relativePoint = ExpScaleProblems.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpScaleProblems.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "8" expander.
        /// </summary>
        private void tblScaleInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpScaleInfo) as UIElement;
            System.Windows.Point relativePoint = ExpScaleInfo.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpScaleInfo.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "7" expander.
        /// </summary>
        private void tblSenCamInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpSensorCamInfo) as UIElement;
            System.Windows.Point relativePoint = ExpSensorCamInfo.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpSensorCamInfo.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "6" expander.
        /// </summary>
        private void tblIllumFailure_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpIllumFailure) as UIElement;
            System.Windows.Point relativePoint = ExpIllumFailure.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpIllumFailure.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "5" expander.
        /// </summary>
        private void tblCommFailure_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpCommFailure) as UIElement;
            System.Windows.Point relativePoint = ExpCommFailure.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpCommFailure.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "4" expander.
        /// </summary>
        private void tblLastScannedBarcode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpLastScannedBarcode) as UIElement;
            System.Windows.Point relativePoint = ExpLastScannedBarcode.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpLastScannedBarcode.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "2" expander.
        /// </summary>
        private void tblBarcodeDecodeCounters_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpBarcodeDecodeCounters) as UIElement;
            System.Windows.Point relativePoint = ExpBarcodeDecodeCounters.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpBarcodeDecodeCounters.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the group "1" expander.
        /// </summary>
        private void tblTimeAndUsage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpTimeandUsage) as UIElement;
            System.Windows.Point relativePoint = ExpTimeandUsage.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpTimeandUsage.IsExpanded = true; 
            }

        /// <summary>
        /// Same scroll and expand for the Notes expander; it is always wired, so expanding it
        /// always updates the menu weights.
        /// </summary>
        private void tblNotes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpNotes) as UIElement;
            System.Windows.Point relativePoint = ExpNotes.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpNotes.IsExpanded = true;
            }

        /// <summary>
        /// Same scroll and expand for the Frequently Used expander, which is also always wired.
        /// </summary>
        private void tblFreqUsed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {   //scroll to the selected position 
            System.Windows.UIElement uiElement = VisualTreeHelper.GetParent(ExpFrequentlyUsed) as UIElement;
            System.Windows.Point relativePoint = ExpFrequentlyUsed.TranslatePoint(new System.Windows.Point(0, 0), uiElement);
            ExpScrollViewer.ScrollToVerticalOffset(relativePoint.Y);
            ExpFrequentlyUsed.IsExpanded = true;
            }

        /// <summary>
        /// Toggles the reset-all panel, using the link text as the state. Revealing it also scrolls
        /// to the bottom of the layout; hiding uses Hidden, so the panel keeps its space.
        /// </summary>
        private void ShowResetAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ShowResetAll.Text == "Show Reset All")
            {
                ShowResetAll.Text = "Hide Reset All"; 
                ResetAllBorder.Visibility = Visibility.Visible; 
                ExpScrollViewer.ScrollToBottom(); 
            }
            else
            {
                ShowResetAll.Text = "Show Reset All"; 
                ResetAllBorder.Visibility = Visibility.Hidden; 
            }
        }

        /// <summary>
        /// Opens the reset-all confirmation; the panel is disabled while the viewed scanner is
        /// lost.
        /// </summary>
        private void ResetAllBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowResetAllDialog(); 
        }

        /// <summary>
        /// Group key "13"; each reset link passes the same key that SetExpanderWarningIcon uses for
        /// its category. Group "99" and the Frequently Used and Notes sections have no reset link.
        /// </summary>
        private void ResetOtherStats_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("13"); 
            }

        private void ResetObjectDetection_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("11"); 
            }

        private void ResetSensormaticInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("10"); 
            }

        private void ResetScaleProblems_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("9"); 
            }

        private void ResetScaleInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("8"); 
            }

        private void ResetSensorCamInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("7"); 
            }

        private void ResetIllumFailure_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("6"); 
            }

        private void ResetCommFailure_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("5"); 
            }

        private void ResetLastScannedBarcode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("4"); 
            }

        /// <summary>
        /// Key "2"; no link passes "3", and SetExpanderWarningIcon has no case for it either.
        /// </summary>
        private void ResetBarcodeDecodeCounter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("2"); 
            }

        private void ResetTimeandUsage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            ShowResetCategoryDialog("1"); 
            }


        /// <summary>
        /// Re-reads statistics from the scanner under a wait cursor. RefreshScannerStatistics
        /// updates StatSC through its ref parameter; on success only the date text and header
        /// timestamp are rewritten, otherwise the state goes to ShowErrorStateMessage.
        /// </summary>
        private void Refresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            Mouse.OverrideCursor = Cursors.Wait;
            ReturnState = DOMConfig.RefreshScannerStatistics(ref  StatSC);
            if (ReturnState == GlobalEnumerations.ScannerObjectStates.GetScannerConfigurationStateSuccess)
                {
                Date = StatSC.TimeStamp.ToShortDateString() + " " + StatSC.TimeStamp.ToShortTimeString();
                ucStatisticsHeader.tblTimeStamp.Text = StatSC.TimeStamp.ToShortDateString() + ", " + StatSC.TimeStamp.ToShortTimeString(); 
                }
            else
                ShowErrorStateMessage(ReturnState);
            // The arrow cursor is set after both branches, once any error dialog has closed.
            Mouse.OverrideCursor = Cursors.Arrow;
            }

        /// <summary>
        /// Toggles every expander at once, using the link text as the state; setting IsExpanded
        /// raises Expanded or Collapsed, so Item_Expanded and Item_Collapsed also update the menu
        /// weights for wired expanders.
        /// </summary>
        private void ExpandAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            if (ExpandAll.Text == "Expand All")
                {
                ExpandAll.Text = "Collapse All";
                ExpandAll.ToolTip = "Click on Collapse to close all categories";
                ExpFrequentlyUsed.IsExpanded = true;
                ExpNotes.IsExpanded = true;
                foreach (Expander tmp in ExpList)
                    {
                    tmp.IsExpanded = true;
                    }
                }
            else
                {
                ExpandAll.Text = "Expand All";
                ExpandAll.ToolTip = "Click on Expand to open all categories";
                ExpFrequentlyUsed.IsExpanded = false;
                ExpNotes.IsExpanded = false;
                foreach (Expander tmp in ExpList)
                    {
                    tmp.IsExpanded = false;
                    }
                }
            }

        #region Private Dialog Functions
        /// <summary>
        /// Asks for confirmation in a modal dialog owned by the main window; only a Yes answer
        /// resets.
        /// </summary>
        private void ShowResetAllDialog()
            {
            MessageDialog DialogStat = new MessageDialog();
            DialogStat.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ResetAllStatistics,null);
            DialogStat.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            DialogStat.ShowDialog();
            if (DialogStat.ActionType == GlobalEnumerations.MessageActionType.Yes)
                {
                Mouse.OverrideCursor = Cursors.Wait;

                // ResetAllStatistics returns whether the reset worked. On true the statistics are
                // read again from StatScannerObj and the layout grid is rebound; a false result
                // shows no message.
                if (DOMConfig.ResetAllStatistics(ref this.StatSC))
                    {
                    ReturnState = DOMConfig.GetScannerStatistics(StatScannerObj, out StatSC);
                     if (ReturnState.Equals(GlobalEnumerations.ScannerObjectStates.GetScannerConfigurationStateSuccess))
                        {
                        // Only the layout grid is rebound; the header keeps its earlier
                        // DataContext and timestamp text.
                        grdToLoad.DataContext = StatSC;
                        }
                    else
                        {
                        ShowErrorStateMessage(ReturnState);
                        }
                    }
                Mouse.OverrideCursor = Cursors.Arrow;
                }
            DialogStat = null;
            }

        /// <summary>
        /// Same flow as ShowResetAllDialog for one statistics group, whose key string is passed to
        /// ResetStatistics; for example the Time and Usage link passes "1".
        /// </summary>
        private void ShowResetCategoryDialog(string CategoryValue)
            {

           

           
            MessageDialog DialogStat = new MessageDialog();
            DialogStat.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ResetStatisticsCategory, null);
            DialogStat.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            DialogStat.ShowDialog();
            if (DialogStat.ActionType == GlobalEnumerations.MessageActionType.Yes)
                {
                Mouse.OverrideCursor = Cursors.Wait;

                if (DOMConfig.ResetStatistics(ref StatSC, CategoryValue))
                    {
                    ReturnState = DOMConfig.GetScannerStatistics(StatScannerObj, out StatSC);
                     if (ReturnState.Equals(GlobalEnumerations.ScannerObjectStates.GetScannerConfigurationStateSuccess))
                        {
                        grdToLoad.DataContext = StatSC;
                        }
                    else
                        {
                        ShowErrorStateMessage(ReturnState);
                        }
                    }
                Mouse.OverrideCursor = Cursors.Arrow;
                }
            DialogStat = null;
            }

        /// <summary>
        /// Copies editable view state into StatSC: the notes text, with the "Type Here" watermark
        /// stored as empty notes, and the header timestamp text.
        /// </summary>
        private void UpdateStatScannerObject()
        {
            if (NotesBox.Text != "Type Here")
            {
                StatSC.Notes = NotesBox.Text;
            }
            else
            {
                StatSC.Notes = "";
            }
            // Date takes the header text, so it may hold the comma form.
            Date = ucStatisticsHeader.tblTimeStamp.Text; 
            try
            {
                // DateTime.Parse uses the current culture. When the parsed time differs from the
                // stored one, IsSavedToPC is cleared. Text that fails to parse throws
                // FormatException, which is swallowed, leaving TimeStamp and IsSavedToPC
                // unchanged.
                DateTime tempdatetime = DateTime.Parse(Date);
                if (DateTime.Compare(StatSC.TimeStamp, tempdatetime) != 0)
                    StatSC.IsSavedToPC = false;
                StatSC.TimeStamp = tempdatetime;

            }
            catch (Exception)
            {
            }
        }
       


        /// <summary>
        /// Timestamp of the last successful save from this view; ucStatistics_SavetoPC compares it
        /// with StatSC.TimeStamp to choose the proposed file name.
        /// </summary>
        DateTime lastSavedTimeStamp  ;

        /// <summary>
        /// Saves StatSC to a file the user picks. Notes and timestamp are copied in first; the
        /// dialog returns null when the user cancels, and then nothing is saved.
        /// </summary>
        public void ucStatistics_SavetoPC()
            {

            string filename = string.Empty; 
            

            UpdateStatScannerObject(); 

            // When StatSC.Filename is set and the view is a file, or a connected view whose
            // timestamp equals the last saved one, the existing folder and name are proposed.
            // Otherwise the proposal is Paths.StatisticsPath with "Statistics
            // File_<model>_<serial>_<yyyy.MM.dd>_<hh-mm-ss>" plus the configured extension; "hh"
            // is the 12-hour hour, so 13:05:09 renders as "01-05-09".
            if (! string.IsNullOrEmpty(StatSC.Filename))
                {
                if (StatSC.IsConnectedScanner == false || lastSavedTimeStamp == StatSC.TimeStamp)
                    {
                    filename = NGCommonDialogs.SaveStatistics(System.IO.Path.GetDirectoryName(StatSC.Filename), System.IO.Path.GetFileName(StatSC.Filename),
                                         ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/extension"),
                                          ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/filter")); 
                }
                else 
                filename = NGCommonDialogs.SaveStatistics(Paths.StatisticsPath, "Statistics File_" + StatSC.Model + "_" + StatSC.SerialNumber + "_" + StatSC.TimeStamp.ToString("yyyy.MM.dd") + "_" + StatSC.TimeStamp.ToString("hh-mm-ss") + ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/extension"),
                                           ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/extension"),
                                            ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/filter")); 
                
                }

            else filename = NGCommonDialogs.SaveStatistics(Paths.StatisticsPath, "Statistics File_" + StatSC.Model + "_" + StatSC.SerialNumber + "_" + StatSC.TimeStamp.ToString("yyyy.MM.dd") + "_" + StatSC.TimeStamp.ToString("hh-mm-ss") + ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/extension"),
                                          ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/extension"),
                                           ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/filter"));
            if (filename != null)
                {

                ReturnCode = ApplicationManager.GetManager().SaveScannerStatistics(StatSC, filename);
                // Success is the ExportStatisticsToCSVSuccess code. The saved timestamp is
                // remembered, the object is marked saved and the recent-files list is refreshed
                // before tab names change.
                if (ReturnCode == GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess)
                    {
                        lastSavedTimeStamp = StatSC.TimeStamp;
                        StatSC.IsSavedToPC = true;
                        RefreshRecentFiles();

                           
                            
                    // Tab naming reads StatSC.Filename after the save call: connected views rename
                    // the scanner tab, file views rename the file tab and the header name, and an
                    // empty Filename gives the scanner tab an empty name.
                    if(StatSC.Filename!=null&&StatSC.Filename!="")
                        {
                        if(StatSC.IsConnectedScanner==true)//Scanner
                            {
                            StatTabNameUpdated(System.IO.Path.GetFileNameWithoutExtension(StatSC.Filename));
                            }
                        else//file
                            {
                            StatFileTabNameUpdated(System.IO.Path.GetFileNameWithoutExtension(StatSC.Filename));
                            ucStatisticsHeader.tblFileName.Text = System.IO.Path.GetFileNameWithoutExtension(StatSC.Filename); 
                            }
                        }
                    else
                        {
                        StatTabNameUpdated("");
                        }
                    }
                else
                    {
                    // A failed save marks the object unsaved and shows the matching error dialog.
                    StatSC.IsSavedToPC = false; 
                    ShowErrorMessage(ReturnCode);
                    }
                }
        
  
            }



        /// <summary>
        /// Exports StatSC to a CSV file chosen in a save dialog; cancelling returns null and
        /// exports nothing.
        /// </summary>
        private void ucStatistics_ExportToCSV()
            {
            
            string filename = string.Empty;
            GlobalEnumerations.IOReturnCodes returnCode = GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess; 


            // The CSV name follows "Statistics
            // CSV_<model>_<serial>_<yyyy.MM.dd>_<hh-mm-ss><extension>". As in save, e-mail and
            // print, notes and the header timestamp are copied into StatSC first.
            UpdateStatScannerObject(); 
            filename = NGCommonDialogs.SaveStatisticsCSV(Paths.StatisticsPath, "Statistics CSV_" + StatSC.Model + "_" + StatSC.SerialNumber + "_" + StatSC.TimeStamp.ToString("yyyy.MM.dd") + "_" + StatSC.TimeStamp.ToString("hh-mm-ss") + ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics-CSV/extension"),
                                          ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics-CSV/extension"),
                                          ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics-CSV/filter"));
            if (filename != null)
                {

                returnCode = ApplicationManager.GetManager().ExportStatisticsToCSV(StatSC, filename);

                    // The result always goes to ShowErrorMessage; the success code hits its
                    // default branch, so a successful export shows no dialog.
                    ShowErrorMessage (returnCode);
                    
            }
            
            }

        /// <summary>
        /// Copies the notes and header timestamp into StatSC, then hands it to the manager's e-mail
        /// function.
        /// </summary>
        private void ucStatistics_SendEmail()
            {
            UpdateStatScannerObject(); 
            ApplicationManager.GetManager().EmailScannerStatistics(StatSC);
            }

       
        /// <summary>
        /// Prints a report from the live layout grid. Every category expander and the Notes
        /// expander are opened so their contents are present in the report, and their earlier
        /// states are restored after the modal report dialog closes.
        /// </summary>
        private void ucStatistics_PrintStatReport()
            {
            StatisticsReportData reportData = new StatisticsReportData();

            UpdateStatScannerObject(); 
            reportData.StatData = grdToLoad;
            reportData.StatScanner = StatSC;
            reportData.TimeStamp = ucStatisticsHeader.tblTimeStamp.Text;
            reportData.ExpList = ExpList;
        
            // ExpMemoryList[i] stores the IsExpanded state of ExpList[i], so restoration relies on
            // the list's order staying the same while the dialog is open; states closed, open,
            // closed come back exactly that way.
            Boolean [] ExpMemoryList = new Boolean[ExpList.Count]; 
            int count = 0; 
            foreach (Expander Exptmp in ExpList)
                {
                ExpMemoryList[count] = Exptmp.IsExpanded;
                Exptmp.IsExpanded = true; 
                count++;
                }


            // The Notes expander is saved and restored on its own; Frequently Used is left as it
            // is.
            Boolean NotesExpanded = ExpNotes.IsExpanded; 
            ExpNotes.IsExpanded = true; 
            Boolean NotesWatermarkCleared = false; 
            // The watermark is blanked for the report and put back after the modal dialog closes.
            // NotesWatermarkCleared records whether it was there.
            if (NotesBox.Text == "Type Here")
                {
                NotesWatermarkCleared = true; 
                NotesBox.Text = ""; 
                }
            
            ConfigPopupDialog ReportDialog = new ConfigPopupDialog();
            ReportDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            ReportDialog.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.PrintReportStatistics,reportData); 
            // ShowDialog blocks until the report dialog closes, so the restoration below runs only
            // afterwards.
            ReportDialog.ShowDialog();

            ReportDialog = null; 
            count = 0; 
            foreach (Expander Exptmp in ExpList)
                {
                Exptmp.IsExpanded = ExpMemoryList[count]; 
                count++;
                }
            ExpNotes.IsExpanded = NotesExpanded; 
            // Restores the watermark text; its light-gray foreground was never changed, so the
            // watermark looks as before.
            if (NotesWatermarkCleared==true)
                {
                NotesBox.Text = "Type Here";
                }
            }
        #endregion

        #region Common Error Messages
        /// <summary>
        /// This function is to show the type of event that occured bases on DOM return
        /// </summary>
        /// <param name="Code">IO return code of the file operation</param>
        private void ShowErrorMessage(GlobalEnumerations.IOReturnCodes Code)
            {
            // Maps an IO return code to a modal error dialog owned by the main window. Only the
            // five listed codes show anything; every other code, including success, just drops the
            // dialog object.
            MessageDialog ErrorMessage = new MessageDialog();
            switch ( Code)
                {
                case GlobalEnumerations.IOReturnCodes.UnknownException:
                    ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.UnKnownExceptionError, null);
                    ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    ErrorMessage.ShowDialog();
                    ErrorMessage = null;
                    break;
                
                   case GlobalEnumerations.IOReturnCodes.FileDoesNotHaveDataError:
                    ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.NoFileAssociationError, null);
                     ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    ErrorMessage.ShowDialog();
                    ErrorMessage = null;
                    break;
                case GlobalEnumerations.IOReturnCodes.FileWriteAccessDeniedError:
                    ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FileWriteAccessDeniedError, null);
                     ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    ErrorMessage.ShowDialog();
                    ErrorMessage = null;
                    break;
            
                case GlobalEnumerations.IOReturnCodes.FilePathDoesNotExistError:
                    ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FilePathDoesNotExistError, null);
                     ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    ErrorMessage.ShowDialog();
                    ErrorMessage = null;
                    break;
                case GlobalEnumerations.IOReturnCodes.FileDoesNotExistError:
                    ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.NoFileKeyStoreError, null);
                     ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    ErrorMessage.ShowDialog();
                    ErrorMessage = null;
                    break;
                default:
                    ErrorMessage = null;
                    break;
                }
            }

        /// <summary>
        /// Maps a scanner object state to a modal error dialog; unlisted states, including success,
        /// show nothing.
        /// </summary>
        private void ShowErrorStateMessage(GlobalEnumerations.ScannerObjectStates State)
            {
            MessageDialog ErrorMessage = new MessageDialog();
            switch (State)
                {
                case GlobalEnumerations.ScannerObjectStates.MalformedSTATObjectException:
                    ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.MalformedStatisticsError, null);
                   ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    ErrorMessage.ShowDialog();
                    ErrorMessage = null;
                    break;
                case GlobalEnumerations.ScannerObjectStates.STATObjectNotSupportedException:
                    {
                    // A not-supported state names the scanner for a connected view and passes the
                    // file's display name otherwise.
                    if (StatSC.IsConnectedScanner == true)
                        {
                        ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.StatisticsReadFailedErrorScanner, StatSC.Scanner);
                     ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                        ErrorMessage.ShowDialog();
                        ErrorMessage = null; 
                        }
                    else
                        {
                        ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.StatisticsReadFailedError, this.SelectedFileNameWithoutExtension);
                     ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                        ErrorMessage.ShowDialog();
                        ErrorMessage = null; 
                        }
                    }
                    break;
                // Communication failures show the connection-dropped dialog, passing
                // SelectedFileNameWithoutExtension.
                case GlobalEnumerations.ScannerObjectStates.CommFailedException:
                    {
                    ErrorMessage.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ConnectionDroppedErrorStatistics, this.SelectedFileNameWithoutExtension);
                    ErrorMessage.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                    ErrorMessage.ShowDialog();
                    ErrorMessage = null; 
                    }
                    break;
                default:
                    ErrorMessage = null;
                    break;
                }
            }
        #endregion
        #endregion
        #endregion
        }
    }
