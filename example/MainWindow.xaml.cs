using System.Collections.Generic;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using NGApplicationManager;
using NGSolutionGlobals;
using NGStatisticsView;

namespace NGStatisticsExample
{
    /// <summary>
    /// Hosts one statistics view at a time: the scanner list, or a statistics file's view. The
    /// actions of the larger program (configuration, packages) are not handled here.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            ApplicationManager.GetManager().MainWindowObject = this;
            AddHandler(NGGlobalActionsRoutedEvents.NGActionRoutedEvent, new RoutedEventHandler(MainWindow_NGAction));
            ShowScannerList();
        }

        private void MainWindow_NGAction(object sender, RoutedEventArgs e)
        {
            switch (((NGGlobalActionsRoutedEventArgs)e).ConfigMenuAction)
            {
                case GlobalEnumerations.GlobalActions.OpenStatsFile:
                    OpenStatisticsFile();
                    break;
                case GlobalEnumerations.GlobalActions.ViewLocalUSBScanners:
                case GlobalEnumerations.GlobalActions.OpenStatistics:
                    ShowScannerList();
                    break;
                case GlobalEnumerations.GlobalActions.QuitApplication:
                    Close();
                    break;
            }
        }

        private void ShowScannerList()
        {
            StatisticsViewScannerList list = new StatisticsViewScannerList();
            list.StatTabNameChanged += new StatisticsViewScannerList.UpdateStatTabHeaderDelegate(View_TabNameChanged);
            list.RefreshRecentFiles += new StatisticsViewScannerList.RefreshRecentFileDelegate(View_RefreshRecentFiles);
            ShowView(list);
        }

        private void OpenStatisticsFile()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = Paths.StatisticsPath;
            dialog.Filter = ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/statistics/filter");
            if (dialog.ShowDialog(this) == true)
            {
                StatisticsMasterView view = new StatisticsMasterView();
                view.RefreshRecentFiles += new StatisticsMasterView.RefreshRecentFileDelegate(View_RefreshRecentFiles);
                view.StatTabNameUpdated += new StatisticsMasterView.UpdateStatTabNameDelegate(View_TabNameChanged);
                view.StatFileTabNameUpdated += new StatisticsMasterView.UpdateStatFileTabNameDelegate(View_TabNameChanged);
                ShowView(view);
                view.LoadDOM(new List<string> { dialog.FileName, Path.GetFileNameWithoutExtension(dialog.FileName), "" });
            }
        }

        /// <summary>
        /// The view shown before stops following scanners plugged in and out.
        /// </summary>
        private void ShowView(UIElement view)
        {
            foreach (UIElement shown in grdContent.Children)
            {
                if (shown is StatisticsViewScannerList)
                    ((StatisticsViewScannerList)shown).StopListner();
                else
                    ((StatisticsMasterView)shown).StopListner();
            }
            grdContent.Children.Clear();
            grdContent.Children.Add(view);
            Title = "Scanner Statistics";
        }

        /// <summary>
        /// This host has no tabs: the name goes into the window title.
        /// </summary>
        private void View_TabNameChanged(string name)
        {
            Title = string.IsNullOrEmpty(name) ? "Scanner Statistics" : "Scanner Statistics - " + name;
        }

        /// <summary>
        /// This host keeps no list of recent files, so there is nothing to refresh.
        /// </summary>
        private void View_RefreshRecentFiles()
        {
        }
    }
}
