/*
 * Turns clicks on menu items into notifications for the hosting view. The report, refresh, export,
 * save and email items raise plain events that a parent subscribes to. Navigation and application
 * items, such as files, configurations, packages, scanners, firmware, help and quit, go through
 * RaiseNGActionRoutedEvent. That method wraps the chosen GlobalActions value in a routed event
 * raised on this control. The control holds no state besides grdToLoad.
 */
using System.Windows;
using System.Windows.Controls;
using NGSolutionGlobals;

namespace NGStatisticsView
{
    /// <summary>
    /// Interaction logic for StatisticsMainMenu.xaml
    /// </summary>
    public partial class StatisticsMainMenu : UserControl
    {
        public StatisticsMainMenu()
        {
            InitializeComponent();
        }
        #region Events raised
        /// <summary>
        /// A public Grid created with each menu instance; nothing in this control reads or fills
        /// it.
        /// </summary>
        public Grid grdToLoad = new Grid();
        public delegate void RefreshDelegate();
        public event RefreshDelegate Refresh = null;

        public delegate void ExportToCSVDelegate();
        public event ExportToCSVDelegate ExportToCSV = null;
        
        public delegate void SavetoPCDelegate();
        public event SavetoPCDelegate SavetoPC = null;
        
        public delegate void SendEmailDelegate();
        public event SendEmailDelegate SendEmail = null;
        
        public delegate void PrintStatReportDelegate();
        public event PrintStatReportDelegate PrintStatReport = null;
        #endregion

        #region Event Handlers

        /// <summary>
        /// Each of these handlers invokes its event directly, so the menu leaves the actual work,
        /// such as printing or refreshing, to whichever object subscribed.
        /// </summary>
        private void mniPrintReport_Click(object sender, RoutedEventArgs e)
        {
            this.PrintStatReport();
        }

        private void mniRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Refresh();
        }

        private void mniExport_Click(object sender, RoutedEventArgs e)
        {
            this.ExportToCSV();
        }

        private void mniSavetoPC_Click(object sender, RoutedEventArgs e)
        {
            this.SavetoPC();
        }

        #endregion

        #region Event raising methods
        /// <summary>
        /// These handlers differ only in the GlobalActions value they pass on. Adding a menu item
        /// of this kind means adding a handler that calls RaiseNGActionRoutedEvent with a new
        /// value.
        /// </summary>
        private void mnOpenStatsFile_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.OpenStatsFile);
        }

        private void mniNewConfiguration_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.NewConfiguration);
        }

        private void mnOpenConfiguration_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.OpenConfiguration);
        }

        private void mnLoadConfiguration_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.LoadConfigurationToScanner);
        }

        private void mnPrintBarcodes_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.PrintBarcodes);
        }

        private void mnViewLocalUSBScanners_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.ViewLocalUSBScanners);
        }

        /// <summary>
        /// The RS232 menu item maps to ViewLocalNonUSBScanners rather than to an action named for
        /// RS232.
        /// </summary>
        private void mnViewLocalRS232Scanners_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.ViewLocalNonUSBScanners);
        }

        private void mnuNewSMSPackage_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.CreateAppPackage);
        }

        private void mnuOpenSMSPackage_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.OpenAppPackage);
        }

        private void mnUpdateFirmware_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.UpdateScannerFirmware);
        }

        private void mnHelpForThisScreen_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.HelpForThisScreen);
        }

        private void mnuOpenStatistics_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.OpenStatistics);
        }
        private void mnQuitApplication_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.QuitApplication);
        }

        /// <summary>
        /// Builds NGGlobalActionsRoutedEventArgs carrying the action and tags it with
        /// NGActionRoutedEvent before calling RaiseEvent. Without RoutedEvent set, RaiseEvent has
        /// no event to route and throws. Handlers registered for that event on elements along its
        /// route receive these args, including ConfigMenuAction.
        /// </summary>
        private void RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions GlobalAction)
        {
            NGGlobalActionsRoutedEventArgs NGActionRoutedEventArgs = new NGGlobalActionsRoutedEventArgs();
            NGActionRoutedEventArgs.ConfigMenuAction = GlobalAction;
            NGActionRoutedEventArgs.RoutedEvent = NGGlobalActionsRoutedEvents.NGActionRoutedEvent;
            this.RaiseEvent(NGActionRoutedEventArgs);         
        }

        /// <summary>
        /// The email item sits among the routed-action handlers but, like the report items, raises
        /// the SendEmail event instead.
        /// </summary>
        private void mniEmailFile_Click(object sender, RoutedEventArgs e)
        {
            this.SendEmail();
        }
        #endregion 
    }
}
