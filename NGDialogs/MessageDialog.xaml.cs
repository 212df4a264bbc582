// Message box used by the statistics views for errors, notices and yes/no questions.
using System.Windows;
using NGSolutionGlobals;
using NGScannerCommunication;

namespace NGDialogs
{
    ///<summary>
    /// Shows one sentence for a MessageDialogType and records which button closed the dialog.
    ///</summary>
    public partial class MessageDialog : Window
    {
        /// <summary>
        /// Call SetMessageDialogType before showing the dialog, because that call sets the title,
        /// the text and the buttons.
        /// </summary>
        public MessageDialog()
        {
            InitializeComponent();
        }

        ///<summary>
        /// Yes or No for the question types, NOTIFICATION for OK; No until a button is pressed.
        ///</summary>
        public GlobalEnumerations.MessageActionType ActionType { get; private set; } = GlobalEnumerations.MessageActionType.No;

        ///<summary>
        /// Sets the title, the sentence and the buttons. data is null, a file or scanner name,
        /// an RSMScanner, or for ConfirmOnlineScanUpdate the firmware comparison result.
        ///</summary>
        public void SetMessageDialogType(GlobalEnumerations.MessageDialogType type, object data)
        {
            // An RSMScanner with Model "M1" and SerialNumber "S1" gives "M1 (S1)", and the string
            // "  a.xml " gives "a.xml". Any other type, such as an int, gives "" because the as
            // cast yields null.
            string name = data is RSMScanner s ? s.Model + " (" + s.SerialNumber + ")" : (data as string ?? "").Trim();
            // The leading space lets each sentence append the name directly, and an empty name
            // leaves no doubled space.
            string n = name.Length > 0 ? " " + name : "";
            // Decides between Yes/No and OK; it is set only by the question types.
            bool question = false;
            string title, text;
            switch (type)
            {
                case GlobalEnumerations.MessageDialogType.InvalidConfiguration:
                    title = "Invalid Configuration"; text = "The configuration file" + n + " is not valid."; break;
                case GlobalEnumerations.MessageDialogType.NoPluginAvailable:
                    title = "No Plug-in"; text = "No plug-in is available for the configuration file" + n + "."; break;
                case GlobalEnumerations.MessageDialogType.ConfigurationReadError:
                    title = "Read Error"; text = "The configuration could not be read from the scanner."; break;
                case GlobalEnumerations.MessageDialogType.NoPlugInFile:
                    title = "No Plug-in"; text = "No plug-in file was found for the scanner" + n + "."; break;
                case GlobalEnumerations.MessageDialogType.BluetoothScannerNotSupported:
                    title = "Not Supported"; text = "Statistics are not supported for Bluetooth scanners."; break;
                case GlobalEnumerations.MessageDialogType.ScannerBusyToReadData:
                    title = "Scanner Busy"; text = "The scanner is busy; please try again later."; break;
                case GlobalEnumerations.MessageDialogType.ConfirmOnlineScanUpdate:
                    // data must be a boxed int, and anything else counts as 0 and reads "the same
                    // as". Only the sign matters, so results of 5 and 1 give the same wording.
                    int c = data is int i ? i : 0;
                    title = "Confirm Plug-in"; question = true;
                    text = "The scanner's firmware is " + (c < 0 ? "older than" : c == 0 ? "the same as" : "newer than")
                        + " the plug-in's; do you want to continue?";
                    break;
                case GlobalEnumerations.MessageDialogType.ResetAllStatistics:
                    title = "Reset Statistics"; text = "Do you want to reset every statistic on the scanner?"; question = true; break;
                case GlobalEnumerations.MessageDialogType.ResetStatisticsCategory:
                    title = "Reset Category"; text = "Do you want to reset the statistics of this category?"; question = true; break;
                case GlobalEnumerations.MessageDialogType.UnKnownExceptionError:
                    title = "Error"; text = "An unknown error occurred."; break;
                case GlobalEnumerations.MessageDialogType.NoFileAssociationError:
                    title = "No Data"; text = "There are no statistics to write to the file."; break;
                case GlobalEnumerations.MessageDialogType.FileWriteAccessDeniedError:
                    title = "Access Denied"; text = "Write access to the file was denied."; break;
                case GlobalEnumerations.MessageDialogType.FilePathDoesNotExistError:
                    title = "Path Not Found"; text = "The file path does not exist."; break;
                case GlobalEnumerations.MessageDialogType.NoFileKeyStoreError:
                    title = "File Not Found"; text = "The file does not exist."; break;
                case GlobalEnumerations.MessageDialogType.MalformedStatisticsError:
                    title = "Malformed Statistics"; text = "The statistics data is malformed."; break;
                case GlobalEnumerations.MessageDialogType.StatisticsReadFailedError:
                    title = "Read Failed"; text = "The statistics in the file" + n + " could not be read."; break;
                case GlobalEnumerations.MessageDialogType.StatisticsReadFailedErrorScanner:
                    title = "Read Failed"; text = "The statistics of the scanner" + n + " could not be read."; break;
                case GlobalEnumerations.MessageDialogType.ConnectionDroppedErrorStatistics:
                    // Without a name, the sentence ends at "statistics." and the word "for" is
                    // left out.
                    title = "Connection Lost"; text = "The connection dropped while reading statistics" + (n.Length > 0 ? " for" + n : "") + "."; break;
                default:
                    // An unlisted type shows the name alone, which may be empty.
                    title = "Message"; text = name; break;
            }
            Title = title;
            tbMessage.Text = text;
            // Yes and No show together only for questions; otherwise only OK is visible.
            btnYes.Visibility = btnNo.Visibility = question ? Visibility.Visible : Visibility.Collapsed;
            btnOk.Visibility = question ? Visibility.Collapsed : Visibility.Visible;
        }

        ///<summary>
        /// Records the pressed button and closes.
        ///</summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The result is decided by which button was pressed. Closing through the window's own
            // close button does not run this, so ActionType stays No.
            ActionType = sender == btnYes ? GlobalEnumerations.MessageActionType.Yes
                : sender == btnNo ? GlobalEnumerations.MessageActionType.No
                : GlobalEnumerations.MessageActionType.NOTIFICATION;
            Close();
        }
    }
}
