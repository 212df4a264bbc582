/*
 * Lets the user edit the timestamp shown in tblTimeStamp. A left click parses the displayed text
 * into date and time fields and opens a ConfigPopupDialog in edit-date-time mode, owned by the
 * main window. When the dialog reports a new value, the text is replaced and TimeStampChanged is
 * raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using NGSolutionGlobals;
using NGApplicationManager;
using NGDialogs;

namespace NGStatisticsView
{
    /// <summary>
    /// Interaction logic for StatisticsHeader.xaml
    /// </summary>
    public partial class StatisticsHeader : UserControl
    {
        public StatisticsHeader()
        {
            InitializeComponent();
        }
       #region Events raised
        public delegate void TimeStampChangedDelegate();
        public event TimeStampChangedDelegate TimeStampChanged = null;
        #endregion
        #region Event handlers

        private void tblEdit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            List<string> strDateTime = new List<string>();
            char[] separators = { '/', ':', ',', ' ' };
            string timeStampText=tblTimeStamp.Text;
            // For text such as "3/14/2021, 10:05 AM", splitting on the comma and then on '/' gives
            // "3", "14" and "2021". The time part " 10:05 AM" splits on ':' into " 10" and "05
            // AM", and the minutes are cut at the space to give "05".
            string datePart=timeStampText.Split(separators[2])[0];
            string[] dateParts = datePart.Split(separators[0]);
            string timePart = timeStampText.Split(separators[2])[1];
            string[] timeParts= timePart.Split(separators[1]);
            strDateTime.Add(dateParts[0]);
            strDateTime.Add(dateParts[1]);
            strDateTime.Add(dateParts[2]);
            strDateTime.Add(timeParts[0]);
            strDateTime.Add(timeParts[1].Split(separators[3])[0]);
            // Text containing "am" in any letter case is sent as AM; all other text, including
            // text with no marker at all, is sent as PM.
            if (timeStampText.ToLower().Contains("am"))
            {
                strDateTime.Add("AM");
            }
            else
            {
                strDateTime.Add("PM");
            }
            ConfigPopupDialog EditDate = new ConfigPopupDialog();
            EditDate.SetDialogDisplayType(GlobalEnumerations.LoadDialogType.EditDateTime, strDateTime);
            EditDate.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            EditDate.EditDateTime += new ConfigPopupDialog.EditDateTimeDelegate(DialogShowing_EditDateTime);
            EditDate.ShowDialog();
        }
        /// <summary>
        /// Called through the dialog's EditDateTime event; the new text is shown as given before
        /// TimeStampChanged subscribers are notified.
        /// </summary>
        private void DialogShowing_EditDateTime(string DateTime)
        {
            tblTimeStamp.Text = DateTime;
            this.TimeStampChanged();
        }
        #endregion
    }
}
