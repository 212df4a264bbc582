// Code-behind of the pop-up that edits a statistics timestamp or prints a statistics report.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NGSolutionGlobals;
using NGApplicationManager;

namespace NGDialogs
{
    ///<summary>
    /// Shows either the timestamp editor or the print-report panel.
    ///</summary>
    public partial class ConfigPopupDialog : Window
    {
        private const string Format = "M/d/yyyy, h:mm tt";
        private StatisticsReportData reportData;

        public delegate void EditDateTimeDelegate(string DateTime);

        ///<summary>
        /// Raised on Save with the new "M/d/yyyy, h:mm tt" text when it is a valid date and time.
        ///</summary>
        public event EditDateTimeDelegate EditDateTime;

        public ConfigPopupDialog()
        {
            InitializeComponent();
            cbMonth.ItemsSource = Enumerable.Range(1, 12).ToList();
            cbDay.ItemsSource = Enumerable.Range(1, 31).ToList();
            cbHour.ItemsSource = Enumerable.Range(1, 12).ToList();
            cbMinute.ItemsSource = Enumerable.Range(0, 60).Select(m => m.ToString("D2")).ToList();
            cbAmPm.ItemsSource = new List<string> { "AM", "PM" };
        }

        ///<summary>
        /// For EditDateTime, shows the editor filled from [month, day, year, hour, minute, AM/PM].
        ///</summary>
        public void SetDialogDisplayType(GlobalEnumerations.LoadDialogType type, List<string> parts)
        {
            if (type != GlobalEnumerations.LoadDialogType.EditDateTime)
            {
                return;
            }
            Title = "Edit Time Stamp";
            spEditor.Visibility = Visibility.Visible;
            spReport.Visibility = Visibility.Collapsed;
            cbMonth.SelectedItem = Number(parts, 0);
            cbDay.SelectedItem = Number(parts, 1);
            txtYear.Text = Part(parts, 2);
            cbHour.SelectedItem = Number(parts, 3);
            int minute = Number(parts, 4);
            cbMinute.SelectedItem = minute >= 0 ? minute.ToString("D2") : null;
            cbAmPm.SelectedItem = Part(parts, 5).ToUpperInvariant() == "AM" ? "AM" : "PM";
        }

        ///<summary>
        /// For PrintReportStatistics with data, shows the scanner and timestamp and enables Print.
        ///</summary>
        public void SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType type, StatisticsReportData data)
        {
            Title = "Print";
            spEditor.Visibility = Visibility.Collapsed;
            spReport.Visibility = Visibility.Visible;
            reportData = type == GlobalEnumerations.LoadDialogType.PrintReportStatistics ? data : null;
            btnPrint.IsEnabled = reportData != null && reportData.StatData != null;
            if (reportData == null)
            {
                tbReport.Text = "There is nothing to print.";
                return;
            }
            Title = "Print Statistics Report";
            tbReport.Text = "Model: " + reportData.StatScanner?.Model + "\nSerial number: " + reportData.StatScanner?.SerialNumber
                + "\nTime stamp: " + reportData.TimeStamp;
        }

        private static string Part(List<string> parts, int index)
        {
            return parts != null && index < parts.Count && parts[index] != null ? parts[index].Trim() : "";
        }

        private static int Number(List<string> parts, int index)
        {
            int value;
            return int.TryParse(Part(parts, index), out value) ? value : -1;
        }

        ///<summary>
        /// Composes the text, raises EditDateTime and closes when it parses; otherwise stays open.
        ///</summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            string text = cbMonth.SelectedItem + "/" + cbDay.SelectedItem + "/" + txtYear.Text.Trim() + ", "
                + cbHour.SelectedItem + ":" + cbMinute.SelectedItem + " " + cbAmPm.SelectedItem;
            DateTime parsed;
            if (!DateTime.TryParseExact(text, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
            {
                tbError.Visibility = Visibility.Visible;
                return;
            }
            if (EditDateTime != null)
            {
                EditDateTime(text);
            }
            Close();
        }

        ///<summary>
        /// Prints the statistics grid through the system print dialog, then closes.
        ///</summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog dlg = new PrintDialog();
            if (dlg.ShowDialog() == true)
            {
                dlg.PrintVisual(reportData.StatData, "Scanner Statistics");
                Close();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
