/*
 * Defines the enum types that pass between the shared event args, the scanner layer, the views and
 * the host window. They are nested in one class, so code names each one as
 * GlobalEnumerations.Name. Some member names also become text: RSMControl writes the names of
 * RSMScannerStates into a scanner entry and parses ScannerCommunicationMode from text. Renaming
 * those members therefore changes the text that is stored or accepted.
 */
namespace NGSolutionGlobals
{
    /// <summary>
    /// Enumerations shared by the views, the dialogs and the application manager.
    /// </summary>
    public class GlobalEnumerations
    {
        public enum LoadDialogType
        {
            EditDateTime,
            PrintReportStatistics,
            PrintUSBBarcode
        }

        /// <summary>
        /// These travel in NGGlobalActionsRoutedEventArgs.ConfigMenuAction. The example host acts
        /// only on OpenStatsFile, ViewLocalUSBScanners, OpenStatistics and QuitApplication, and
        /// ignores the other members.
        /// </summary>
        public enum GlobalActions
        {
            OpenStatsFile,
            NewConfiguration,
            OpenConfiguration,
            LoadConfigurationToScanner,
            PrintBarcodes,
            ViewLocalUSBScanners,
            ViewLocalNonUSBScanners,
            CreateAppPackage,
            OpenAppPackage,
            UpdateScannerFirmware,
            HelpForThisScreen,
            OpenStatistics,
            QuitApplication
        }

        public enum IOReturnCodes
        {
            /// <summary>
            /// The statistics save and e-mail calls also return this member on success, not only
            /// the CSV export.
            /// </summary>
            ExportStatisticsToCSVSuccess,
            UnknownException,
            FileDoesNotHaveDataError,
            FileWriteAccessDeniedError,
            FilePathDoesNotExistError,
            FileDoesNotExistError
        }

        /// <summary>
        /// The scanner list tests a read for ValidObject and the statistics view for
        /// GetScannerConfigurationStateSuccess; both name the same success value.
        /// </summary>
        public enum ScannerObjectStates
        {
            ValidObject,
            /// <summary>
            /// The alias takes the value 0, so InvalidObject is 1 and each later member keeps its
            /// usual value. Equality tests pass with either name. ToString on 0 may give either
            /// name, so don't rely on that text.
            /// </summary>
            GetScannerConfigurationStateSuccess = ValidObject,
            InvalidObject,
            NoPluginAvailable,
            NoImageSettingsAssociated,
            ConfigurationReadError,
            MalformedSTATObjectException,
            STATObjectNotSupportedException,
            CommFailedException
        }

        public enum RSMScannerStates
        {
            /// <summary>
            /// SetScannerState writes the member's name into the scanner entry's state attribute.
            /// </summary>
            FLASH_ON,
            FLASH_OFF,
            FLASH_BEEP
        }

        public enum MessageDialogType
        {
            InvalidConfiguration,
            NoPluginAvailable,
            ConfigurationReadError,
            NoPlugInFile,
            BluetoothScannerNotSupported,
            ScannerBusyToReadData,
            ConfirmOnlineScanUpdate,
            ResetAllStatistics,
            ResetStatisticsCategory,
            UnKnownExceptionError,
            NoFileAssociationError,
            FileWriteAccessDeniedError,
            FilePathDoesNotExistError,
            NoFileKeyStoreError,
            MalformedStatisticsError,
            StatisticsReadFailedError,
            StatisticsReadFailedErrorScanner,
            ConnectionDroppedErrorStatistics
        }

        public enum MessageActionType
        {
            NOTIFICATION,
            CONFIRMATION,
            Yes,
            No
        }

        public enum DataViewState
        {
            Configuration
        }

        public enum ScannerCommunicationMode
        {
            /// <summary>
            /// RSMControl falls back to NONE when an entry's type attribute is missing or does not
            /// match a name, ignoring case. NONE is also the default value, 0.
            /// </summary>
            NONE,
            USB,
            Bluetooth
        }

        public enum ScannerContext
        {
            Online
        }
    }
}
