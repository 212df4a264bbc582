/*
 * Sends find-scanner commands, on mouse events, to the ScannerEx held in the control's Tag through
 * the application manager's RSM state call. The flash handlers also swap FlashOn and FlashOff
 * visibility, so the two elements act as a toggle: turning flashing on shows the off element, and
 * turning it off shows the on element again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using NGSolutionGlobals;

using NGApplicationManager;

namespace NGStatisticsView
{
    /// <summary>
    /// Interaction logic for a ScannerStatistics
    /// </summary>
    public partial class StatsViewScanner : UserControl
    {
        #region constructor
        public StatsViewScanner()
        {
            InitializeComponent();
        }
        #endregion

        //Find scanner with flashing
        private void NGFindScanner_FlashBeep(object sender, MouseButtonEventArgs e)
        {
            // The command is sent only when Tag's runtime type name ends with ScannerEx; any other
            // Tag makes the click do nothing.
            if (Tag.GetType().ToString().EndsWith("ScannerEx"))
            {
                ApplicationManager.GetManager().SetRSMScannerStateAsync((Tag as ScannerEx).Scanner, GlobalEnumerations.RSMScannerStates.FLASH_BEEP, 200);
            }
        }
        private void NGFindScanner_Flash(object sender, MouseButtonEventArgs e)
        {
            // Visibility switches before the type check, so the toggle flips even when no command
            // is sent.
            FlashOff.Visibility = Visibility.Visible;
            FlashOn.Visibility = Visibility.Collapsed;
            if (Tag.GetType().ToString().EndsWith("ScannerEx"))
            {
                ApplicationManager.GetManager().SetRSMScannerStateAsync((Tag as ScannerEx).Scanner, GlobalEnumerations.RSMScannerStates.FLASH_ON, 200);
            }
        }

        private void NGFindScanner_FlashOff(object sender, MouseButtonEventArgs e)
        {
            // While the DSL tab is open, a busy scanner makes the handler return early, leaving
            // FlashOff visible and sending no flash-off command.
            if (ApplicationManager.GetManager().IsDSLTabOpen)
            {
                if (ApplicationManager.GetManager().IsScannerBusy((Tag as ScannerEx).Model, (Tag as ScannerEx).SerialNumber))
                    return;
            }
            FlashOn.Visibility = Visibility.Visible;
            FlashOff.Visibility = Visibility.Collapsed;
            if (Tag.GetType().ToString().EndsWith("ScannerEx"))
            {
                ApplicationManager.GetManager().SetRSMScannerStateAsync((Tag as ScannerEx).Scanner, GlobalEnumerations.RSMScannerStates.FLASH_OFF, 200);
            }
        }
    }
}
