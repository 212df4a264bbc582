/*
 * Serves the views as one shared instance that is built when the class is first used; its
 * constructor creates the scanner channel and loads appconfig.xml. Live statistics come from
 * RSMControl.GetStatistics as an ID-to-value dictionary, and statistics files come from an XML
 * document. Both paths fill a StatScanner through FillStatistics, which sorts the IDs into the
 * categories of STATDef.xml; that file is loaded on first use and kept. Saving, e-mailing and CSV
 * export read the groups back with group "99" last and report through IOReturnCodes, and WriteFile
 * turns file exceptions into those codes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using NGScannerCommunication;
using NGSolutionGlobals;

namespace NGApplicationManager
{
    /// <summary>
    /// The one place the views go to for scanners, statistics, statistics files and settings.
    /// </summary>
    public class ApplicationManager
    {
        /// <summary>
        /// Created by the static initializer, so an exception while loading appconfig.xml surfaces
        /// on the first use of the class and leaves the type unusable afterwards.
        /// </summary>
        private static readonly ApplicationManager manager = new ApplicationManager();
        /// <summary>
        /// Parsed STATDef.xml. It stays null until FillStatistics first needs it, and every later
        /// fill reuses it without reading the file again.
        /// </summary>
        private XDocument statDef;

        /// <summary>
        /// Private, so the instance GetManager returns is the only one, and the settings file is
        /// read once here.
        /// </summary>
        private ApplicationManager()
        {
            RSMControl = new RSMControl();
            Resources = new SettingsReader(Path.Combine(Paths.ApplicationData, "appconfig.xml"));
        }

        public static ApplicationManager GetManager()
        {
            return manager;
        }

        #region Host state

        /// <summary>
        /// The host's main window; it owns the dialogs.
        /// </summary>
        public object MainWindowObject { get; set; }

        /// <summary>
        /// Set by the host while a data-session tab is open.
        /// </summary>
        public bool IsDSLTabOpen { get; set; }

        public RSMControl RSMControl { get; private set; }

        public SettingsReader Resources { get; private set; }

        /// <summary>
        /// The scanner the statistics view last opened.
        /// </summary>
        public ScannerEx StatsViewSelectedScanner { get; private set; }

        public void SetStatsViewSelectedScanner(ScannerEx scanner)
        {
            StatsViewSelectedScanner = scanner;
        }

        /// <summary>
        /// True while the data-session tab is open on this scanner.
        /// </summary>
        public bool IsScannerBusy(string model, string serialNumber)
        {
            // Matches by model and serial number rather than by reference, so a different
            // RSMScanner object for the same device also counts as busy.
            RSMScanner selected = RSMControl.DataViewSelectedScanner;
            return IsDSLTabOpen && selected != null && selected.Model == model && selected.SerialNumber == serialNumber;
        }

        #endregion

        #region Scanners

        /// <summary>
        /// Performs a real statistics read to find out. A scanner that answers OK with no values
        /// counts as unsupported, which is the same test RefreshScannerStatistics applies.
        /// </summary>
        public bool ScannerSupportStatistics(RSMScanner scanner)
        {
            Dictionary<string, string> values;
            return RSMControl.GetStatistics(scanner, out values) == RSMStatus.OK && values.Count > 0;
        }

        /// <summary>
        /// Sends the LED / beeper state without waiting for the scanner's answer.
        /// </summary>
        public Task<RSMStatus> SetRSMScannerStateAsync(RSMScanner scanner, GlobalEnumerations.RSMScannerStates state, int timeout)
        {
            // Task.Run moves the blocking call to the thread pool. The task carries the status
            // SetScannerState returns, so only a caller that awaits it sees a failure.
            return Task.Run(() => RSMControl.SetScannerState(scanner, state, timeout));
        }

        public Scanner GetScanner(RSMScanner scanner)
        {
            // Only the scanner's connection type is recorded; no configuration is read from the
            // device.
            Scanner result = new Scanner { State = GlobalEnumerations.ScannerObjectStates.ValidObject };
            result.SupportedCommunicationModes.Add(scanner.ScannerType);
            return result;
        }

        public Scanner GetScanner(ScannerPlugInVersion plugIn)
        {
            // A null plug-in yields NoPluginAvailable; any other value yields ValidObject.
            return new Scanner { State = plugIn == null ? GlobalEnumerations.ScannerObjectStates.NoPluginAvailable : GlobalEnumerations.ScannerObjectStates.ValidObject };
        }

        /// <summary>
        /// The plug-in for the scanner's own model and firmware.
        /// </summary>
        public ScannerPlugInVersion GetSupportedPlugin(RSMScanner scanner)
        {
            // Builds the plug-in from the scanner's own model and firmware and stores it on the
            // scanner as a side effect, so its firmware always equals the scanner's.
            scanner.LatestPlugIn = new ScannerPlugInVersion { Model = scanner.Model, Firmware = scanner.Firmware };
            return scanner.LatestPlugIn;
        }

        /// <summary>
        /// Below zero when firmware a is older than b, zero when equal, above zero when newer.
        /// </summary>
        public int CompareFirmware(string a, string b)
        {
            // Compares character codes position by position, independent of culture. For example,
            // "B1" against "A9" is positive, because 'B' exceeds 'A' before the digits are
            // reached.
            return string.CompareOrdinal(a, b);
        }

        /// <summary>
        /// A scanner object holds no more than its state, so it is all the image settings there are.
        /// </summary>
        public Scanner GetImageSettingsOnly(Scanner scanner)
        {
            return scanner;
        }

        #endregion

        #region Statistics of a connected scanner

        /// <summary>
        /// Reads the scanner's statistics now. The object is handed out also on failure, so the
        /// caller can name the scanner.
        /// </summary>
        public GlobalEnumerations.ScannerObjectStates GetScannerStatistics(RSMScanner scanner, out StatScanner statistics)
        {
            // The identity fields are copied before the read, so they are set even when the read
            // fails.
            statistics = new StatScanner
            {
                Scanner = scanner,
                Model = scanner.Model,
                SerialNumber = scanner.SerialNumber,
                Firmware = scanner.Firmware,
                IsConnectedScanner = true
            };
            return RefreshScannerStatistics(ref statistics);
        }

        /// <summary>
        /// Reads the scanner's statistics again into the same object.
        /// </summary>
        public GlobalEnumerations.ScannerObjectStates RefreshScannerStatistics(ref StatScanner statistics)
        {
            Dictionary<string, string> values;
            // A non-OK status returns before anything is touched, so the previous groups and
            // timestamp stay as they were.
            if (RSMControl.GetStatistics(statistics.Scanner, out values) != RSMStatus.OK)
                return GlobalEnumerations.ScannerObjectStates.CommFailedException;
            // An OK answer with no values means the scanner offers no statistics.
            if (values.Count == 0)
                return GlobalEnumerations.ScannerObjectStates.STATObjectNotSupportedException;
            FillStatistics(statistics, values);
            // Stamped with local time after the fill and marked unsaved, because the values now
            // may differ from any file.
            statistics.TimeStamp = DateTime.Now;
            statistics.IsSavedToPC = false;
            return GlobalEnumerations.ScannerObjectStates.ValidObject;
        }

        /// <summary>
        /// Clears the statistics of one category on the scanner; false for a file or on failure.
        /// </summary>
        public bool ResetStatistics(ref StatScanner statistics, string key)
        {
            StatGroup group;
            // key is a category key of StatisticsGroups, for example "99" for the uninstrumented
            // ones, and only that group's IDs are sent. The && chain stops early, so file
            // statistics or an unknown key return false without contacting the scanner.
            return statistics.IsConnectedScanner && statistics.StatisticsGroups.TryGetValue(key, out group)
                && RSMControl.ResetStatistics(statistics.Scanner, group.Items.Select(i => i.ID).ToList()) == RSMStatus.OK;
        }

        /// <summary>
        /// Clears every statistic on the scanner; false for a file or on failure.
        /// </summary>
        public bool ResetAllStatistics(ref StatScanner statistics)
        {
            // For file statistics the && stops at IsConnectedScanner, so nothing is sent to any
            // device.
            return statistics.IsConnectedScanner && RSMControl.ResetStatistics(statistics.Scanner, null) == RSMStatus.OK;
        }

        /// <summary>
        /// Sorts the values into the categories of STATDef.xml. IDs it does not define go to
        /// StatisticsUnknown and to group "99".
        /// </summary>
        private void FillStatistics(StatScanner statistics, IEnumerable<KeyValuePair<string, string>> values)
        {
            // Loaded lazily. A missing or invalid STATDef.xml throws here, for both the scanner
            // path and the file path.
            if (statDef == null)
                statDef = XDocument.Load(Path.Combine(Paths.ApplicationData, "Specifications", "STAT", "STATDef.xml"));
            Dictionary<string, StatGroup> groups = new Dictionary<string, StatGroup>();
            Dictionary<string, StatItem> unknown = new Dictionary<string, StatItem>();
            foreach (KeyValuePair<string, string> value in values)
            {
                // Every stat element of the definition is searched for each value and the first
                // match wins, so the cost grows with the number of values times the number of
                // definitions.
                XElement stat = statDef.Root.Descendants("stat").FirstOrDefault(s => (string)s.Attribute("id") == value.Key);
                if (stat == null)
                {
                    // An undefined ID also serves as its display name. Add throws
                    // ArgumentException if the same undefined ID arrives twice.
                    unknown.Add(value.Key, new StatItem { ID = value.Key, Name = value.Key, DisplayValue = value.Value });
                    continue;
                }
                // A defined stat's category is its parent element, whose key and name attributes
                // become the group.
                string key = (string)stat.Parent.Attribute("key");
                StatGroup group;
                if (!groups.TryGetValue(key, out group))
                    groups.Add(key, group = new StatGroup { ID = key, Name = (string)stat.Parent.Attribute("name") });
                // Items keep the order in which the values arrived.
                group.Items.Add(new StatItem { ID = value.Key, Name = (string)stat.Attribute("name"), DisplayValue = value.Value });
            }
            if (unknown.Count > 0)
                groups.Add("99", new StatGroup { ID = "99", Name = "Uninstrumented Statistics", Items = unknown.Values.ToList() });
            // Both dictionaries are replaced rather than merged, so a refresh drops statistics the
            // scanner no longer reports. Each setter raises PropertyChanged.
            statistics.StatisticsUnknown = unknown;
            statistics.StatisticsGroups = groups;
        }

        #endregion

        #region Statistics files

        /// <summary>
        /// Reads a statistics file. Not XML or a field missing: MalformedSTATObjectException;
        /// another document or an unreadable file: STATObjectNotSupportedException.
        /// </summary>
        public GlobalEnumerations.ScannerObjectStates GetScannerStatistics(string path, out StatScanner statistics)
        {
            // File statistics start as saved and not connected, so the reset methods refuse them.
            statistics = new StatScanner { Filename = path, IsSavedToPC = true };
            XElement root;
            try
            {
                root = XDocument.Load(path).Root;
            }
            catch (XmlException)
            {
                return GlobalEnumerations.ScannerObjectStates.MalformedSTATObjectException;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return GlobalEnumerations.ScannerObjectStates.STATObjectNotSupportedException;
            }
            // The root element must be named exactly "statistics", the name WriteStatisticsFile
            // writes.
            if (root.Name != "statistics")
                return GlobalEnumerations.ScannerObjectStates.STATObjectNotSupportedException;

            // The explicit string conversion of a missing element gives null, so an entry is null
            // exactly when its element is missing; an empty element gives "" and passes. Indexes 0
            // to 4 below depend on this order.
            string[] fields = new[] { "model", "serialnumber", "firmware", "timestamp", "notes" }.Select(f => (string)root.Element(f)).ToArray();
            DateTime timeStamp;
            // RoundtripKind keeps the kind that the "o" format wrote: a value ending in Z reads
            // back as UTC, one with an offset as local, and one with neither as unspecified.
            if (fields.Contains(null) || root.Elements("stat").Any(s => s.Attribute("id") == null)
                || !DateTime.TryParse(fields[3], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out timeStamp))
                return GlobalEnumerations.ScannerObjectStates.MalformedSTATObjectException;

            // The new RSMScanner carries only the file's identity and is not a connected device,
            // which is why IsConnectedScanner stays false.
            statistics.Scanner = new RSMScanner { Model = fields[0], SerialNumber = fields[1], Firmware = fields[2] };
            statistics.Model = fields[0];
            statistics.SerialNumber = fields[1];
            statistics.Firmware = fields[2];
            statistics.TimeStamp = timeStamp;
            statistics.Notes = fields[4];
            // Only the direct stat children are read, each with its id attribute as key and the
            // element's text as value.
            FillStatistics(statistics, root.Elements("stat").Select(s => new KeyValuePair<string, string>((string)s.Attribute("id"), s.Value)));
            return GlobalEnumerations.ScannerObjectStates.ValidObject;
        }

        /// <summary>
        /// Writes the statistics file and, on success, makes it the statistics' file.
        /// </summary>
        public GlobalEnumerations.IOReturnCodes SaveScannerStatistics(StatScanner statistics, string path)
        {
            GlobalEnumerations.IOReturnCodes code = WriteStatisticsFile(statistics, path);
            // WriteFile reports success with ExportStatisticsToCSVSuccess for any file, so that
            // code is the success test here as well. On failure, Filename keeps its old value.
            if (code == GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess)
                statistics.Filename = path;
            return code;
        }

        /// <summary>
        /// Writes the scanner fields, timestamp and notes, then one row per statistic: category,
        /// name and value, the uninstrumented ones last.
        /// </summary>
        public GlobalEnumerations.IOReturnCodes ExportStatisticsToCSV(StatScanner statistics, string path)
        {
            StringBuilder csv = new StringBuilder();
            // Each field passes through CsvField, and the fields are joined with commas, one line
            // per row.
            Action<string[]> row = fields => csv.AppendLine(string.Join(",", fields.Select(CsvField)));
            row(new[] { "Model", statistics.Model });
            row(new[] { "Serial Number", statistics.SerialNumber });
            row(new[] { "Firmware", statistics.Firmware });
            // The CSV shows the timestamp in 24-hour form without its kind, unlike the "o" form in
            // the statistics file.
            row(new[] { "Timestamp", statistics.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss") });
            row(new[] { "Notes", statistics.Notes });
            row(new[] { "Category", "Statistic", "Value" });
            // OrderBy on a bool puts false first and is stable, so the categories keep their
            // dictionary order and "99" comes last. For example, keys "99", "1", "2" in that order
            // come out as "1", "2", "99".
            foreach (StatGroup group in statistics.StatisticsGroups.Values.OrderBy(g => g.ID == "99"))
            {
                foreach (StatItem item in group.Items)
                    row(new[] { group.Name, item.Name, item.DisplayValue });
            }
            return WriteFile(path, csv.ToString());
        }

        /// <summary>
        /// Saves the statistics file into Paths.StatisticsPath and leaves an unsent mail message
        /// with it attached in its Outbox folder, for the user's mail program to send.
        /// </summary>
        public GlobalEnumerations.IOReturnCodes EmailScannerStatistics(StatScanner statistics)
        {
            string outbox = Path.Combine(Paths.StatisticsPath, "Outbox");
            // A missing extension setting gives null, which the concatenation treats as empty. hh
            // is the 12-hour clock, so 14:05:09 becomes "02-05-09".
            string file = Path.Combine(Paths.StatisticsPath, "Statistics File_" + statistics.Model + "_" + statistics.SerialNumber + "_"
                + statistics.TimeStamp.ToString("yyyy.MM.dd") + "_" + statistics.TimeStamp.ToString("hh-mm-ss")
                + Resources.GetSettingNode("/appconfig/settings/file/statistics/extension"));
            try
            {
                // CreateDirectory also creates Paths.StatisticsPath when needed and does nothing
                // for folders that already exist. The statistics file goes beside Outbox, not into
                // it.
                Directory.CreateDirectory(outbox);
                GlobalEnumerations.IOReturnCodes code = WriteStatisticsFile(statistics, file);
                // WriteStatisticsFile catches its own exceptions, so its failure code is passed on
                // unchanged.
                if (code != GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess)
                    return code;
                // The From and To addresses come from appconfig.xml. A missing setting makes the
                // MailMessage constructor throw, which ends as UnknownException.
                using (MailMessage mail = new MailMessage(Resources.GetSettingNode("/appconfig/settings/email/from"), Resources.GetSettingNode("/appconfig/settings/email/to")))
                using (SmtpClient client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = outbox })
                {
                    mail.Subject = "Scanner statistics " + statistics.Model + " " + statistics.SerialNumber;
                    mail.Body = "Statistics of scanner " + statistics.Model + ", serial number " + statistics.SerialNumber + ", taken " + statistics.TimeStamp + ".";
                    mail.Headers.Add("X-Unsent", "1");
                    // Disposing the message at the end of the using also disposes the attachment,
                    // which releases the file.
                    mail.Attachments.Add(new Attachment(file));
                    client.Send(mail);
                }
                return GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess;
            }
            catch (UnauthorizedAccessException)
            {
                return GlobalEnumerations.IOReturnCodes.FileWriteAccessDeniedError;
            }
            catch (Exception)
            {
                return GlobalEnumerations.IOReturnCodes.UnknownException;
            }
        }

        private GlobalEnumerations.IOReturnCodes WriteStatisticsFile(StatScanner statistics, string path)
        {
            // Element names and the "o" timestamp format must match what the reader above expects.
            // Null notes and other null fields become empty elements, so the reader's
            // missing-field test passes on the file.
            XElement root = new XElement("statistics",
                new XElement("model", statistics.Model),
                new XElement("serialnumber", statistics.SerialNumber),
                new XElement("firmware", statistics.Firmware),
                new XElement("timestamp", statistics.TimeStamp.ToString("o")),
                new XElement("notes", statistics.Notes ?? string.Empty),
                statistics.StatisticsGroups.Values.OrderBy(g => g.ID == "99").SelectMany(g => g.Items)
                    .Select(i => new XElement("stat", new XAttribute("id", i.ID), i.DisplayValue)));
            return WriteFile(path, root.ToString());
        }

        private static GlobalEnumerations.IOReturnCodes WriteFile(string path, string text)
        {
            try
            {
                // Creates the file, or overwrites an existing one completely.
                File.WriteAllText(path, text);
                return GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess;
            }
            catch (DirectoryNotFoundException)
            {
                return GlobalEnumerations.IOReturnCodes.FilePathDoesNotExistError;
            }
            catch (UnauthorizedAccessException)
            {
                return GlobalEnumerations.IOReturnCodes.FileWriteAccessDeniedError;
            }
            catch (Exception)
            {
                return GlobalEnumerations.IOReturnCodes.UnknownException;
            }
        }

        /// <summary>
        /// A field containing a comma, quote or line break is quoted with inner quotes doubled; for
        /// example, Say "hi", ok becomes "Say ""hi"", ok". A null field becomes empty.
        /// </summary>
        private static string CsvField(string field)
        {
            if (field == null)
                return string.Empty;
            return field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? field : "\"" + field.Replace("\"", "\"\"") + "\"";
        }

        #endregion
    }
}
