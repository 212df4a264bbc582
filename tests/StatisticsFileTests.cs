/*
 * Tests saving statistics files and loading them back, refusing unfit files, CSV export, e-mailing
 * and the file settings, all through the application manager. Each test first reads the Reporting
 * scanner and writes under the base's Folder. The e-mail test also points Paths.StatisticsPath at
 * Folder, because the e-mailed file and its Outbox are written under that path.
 */
using System;
using System.IO;
using System.Linq;
using NGApplicationManager;
using NGSolutionGlobals;
using Xunit;

namespace NGStatisticsTests
{
    public class StatisticsFileTests : TestScanners
    {
        /// <summary>
        /// Reads the attached scanner and sets Notes. The tests use the notes to check that line
        /// breaks and quotes survive a save and get quoted in CSV.
        /// </summary>
        private StatScanner ReadScanner(string notes)
        {
            StatScanner stats;
            Manager.GetScannerStatistics(Reporting, out stats);
            stats.Notes = notes;
            return stats;
        }

        [Fact]
        public void SavedFileLoadsBackWithValuesNotesAndTimestamp()
        {
            StatScanner saved = ReadScanner("line one\nline \"two\"");
            string path = Path.Combine(Folder, "saved.stats");

            Assert.Equal(GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess, Manager.SaveScannerStatistics(saved, path));
            // A successful save sets Filename to the path. A failed save leaves it null, as the
            // missing folder test shows.
            Assert.Equal(path, saved.Filename);

            StatScanner loaded;
            Assert.Equal(GlobalEnumerations.ScannerObjectStates.GetScannerConfigurationStateSuccess, Manager.GetScannerStatistics(path, out loaded));
            Assert.Equal(path, loaded.Filename);
            Assert.False(loaded.IsConnectedScanner);
            Assert.True(loaded.IsSavedToPC);
            // The file keeps the time of the scanner read, not the time it was loaded.
            Assert.Equal(saved.TimeStamp, loaded.TimeStamp);
            Assert.Equal(saved.Notes, loaded.Notes);
            Assert.Equal(new[] { "SC-4500", "S1", "F1" }, new[] { loaded.Scanner.Model, loaded.SerialNumber, loaded.Firmware });
            Assert.Equal(saved.StatisticsGroups.Keys, loaded.StatisticsGroups.Keys);
            Assert.Equal(saved.StatisticsGroups.Values.SelectMany(g => g.Items).Select(i => i.Name + "=" + i.DisplayValue),
                loaded.StatisticsGroups.Values.SelectMany(g => g.Items).Select(i => i.Name + "=" + i.DisplayValue));
            Assert.Equal("17", loaded.StatisticsUnknown["9001"].DisplayValue);
            // A loaded file is not an attached scanner, so both resets return false.
            Assert.False(Manager.ResetAllStatistics(ref loaded));
            Assert.False(Manager.ResetStatistics(ref loaded, "1"));
        }

        /// <summary>
        /// Each case pairs content with the result it should give. Text that is not XML, or a
        /// statistics root with only model and serial, counts as malformed. Well-formed XML of
        /// another kind, or no file at all (null writes nothing), counts as not supported.
        /// </summary>
        [Theory]
        [InlineData("not a statistics file", GlobalEnumerations.ScannerObjectStates.MalformedSTATObjectException)]
        [InlineData("<statistics><model>SC</model><serialnumber>1</serialnumber></statistics>", GlobalEnumerations.ScannerObjectStates.MalformedSTATObjectException)]
        [InlineData("<appconfig><settings/></appconfig>", GlobalEnumerations.ScannerObjectStates.STATObjectNotSupportedException)]
        [InlineData(null, GlobalEnumerations.ScannerObjectStates.STATObjectNotSupportedException)]
        public void UnfitFilesAreRefused(string content, GlobalEnumerations.ScannerObjectStates expected)
        {
            string path = Path.Combine(Folder, "file.stats");
            if (content != null)
                File.WriteAllText(path, content);
            StatScanner loaded;
            Assert.Equal(expected, Manager.GetScannerStatistics(path, out loaded));
            // A refused file still yields an object, and it is never marked as connected.
            Assert.False(loaded.IsConnectedScanner);
        }

        [Fact]
        public void SaveAndExportIntoMissingFolderReportIt()
        {
            StatScanner stats = ReadScanner("");
            // The parent folder does not exist, so save and export both report
            // FilePathDoesNotExistError.
            string path = Path.Combine(Folder, "missing", "file");
            Assert.Equal(GlobalEnumerations.IOReturnCodes.FilePathDoesNotExistError, Manager.SaveScannerStatistics(stats, path));
            Assert.Null(stats.Filename);
            Assert.Equal(GlobalEnumerations.IOReturnCodes.FilePathDoesNotExistError, Manager.ExportStatisticsToCSV(stats, path));
        }

        [Fact]
        public void CsvHoldsScannerFieldsThenOneQuotedRowPerStatisticUnknownLast()
        {
            StatScanner stats = ReadScanner("checked, \"ok\"");
            string path = Path.Combine(Folder, "stats.csv");

            Assert.Equal(GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess, Manager.ExportStatisticsToCSV(stats, path));

            string[] lines = File.ReadAllLines(path);
            // The first lines are name,value pairs, followed by the timestamp in yyyy-MM-dd
            // HH:mm:ss form.
            Assert.Equal(new[] { "Model,SC-4500", "Serial Number,S1", "Firmware,F1" }, lines.Take(3));
            Assert.Equal("Timestamp," + stats.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss"), lines[3]);
            // Example: the notes checked, "ok" contain a comma and quotes. The field is wrapped in
            // quotes and each inner quote is doubled, giving "checked, ""ok""". Plain fields such
            // as SC-4500 stay unquoted.
            Assert.Equal("Notes,\"checked, \"\"ok\"\"\"", lines[4]);
            // After the header comes one row per statistic in group order. Uninstrumented
            // statistics come last and show their ID, 9001, as the name.
            Assert.Equal(new[]
            {
                "Category,Statistic,Value",
                "Time and Usage,Power-on Hours,3120",
                "Time and Usage,Power Cycles,418",
                "Barcode Decode Counters,Good Decodes,152034",
                "Last Scanned Barcode,Symbology,\"Code 128, \"\"GS1\"\"\"",
                "Uninstrumented Statistics,9001,17"
            }, lines.Skip(5));
        }

        [Fact]
        public void EmailLeavesUnsentMessageWithTheFileAttached()
        {
            string before = Paths.StatisticsPath;
            Paths.StatisticsPath = Folder;
            try
            {
                StatScanner stats = ReadScanner("sent");
                Assert.Equal(GlobalEnumerations.IOReturnCodes.ExportStatisticsToCSVSuccess, Manager.EmailScannerStatistics(stats));

                // The e-mailed file is named Statistics File_, then the model and serial joined by
                // underscores, then a suffix.
                string file = Assert.Single(Directory.GetFiles(Folder, "Statistics File_SC-4500_S1_*.stats"));
                // Replacing CRLF plus space unfolds wrapped header lines, so the attachment's name
                // parameter is found even when its header was folded.
                string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(Folder, "Outbox"), "*.eml"))).Replace("\r\n ", " ");
                Assert.Contains("X-Unsent: 1", mail);
                Assert.Contains("name=\"" + Path.GetFileName(file) + "\"", mail);
                // E-mailing does not set Filename on the statistics object.
                Assert.Null(stats.Filename);
            }
            finally
            {
                Paths.StatisticsPath = before;
            }
        }

        [Fact]
        public void SaveAndExportNamesReadTheirSettings()
        {
            Assert.Equal(".stats", Manager.Resources.GetSettingNode("/appconfig/settings/file/statistics/extension"));
            // The text after the last bar is the file pattern part of a dialog filter.
            Assert.EndsWith("|*.stats", Manager.Resources.GetSettingNode("/appconfig/settings/file/statistics/filter"));
            Assert.Equal(".csv", Manager.Resources.GetSettingNode("/appconfig/settings/file/statistics-CSV/extension"));
            Assert.EndsWith("|*.csv", Manager.Resources.GetSettingNode("/appconfig/settings/file/statistics-CSV/filter"));
        }
    }
}
