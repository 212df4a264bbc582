/*
 * Tests reading, refreshing and resetting the statistics of attached scanners through the
 * application manager, along with the support check, flash requests and the busy rule. Each test
 * works on the Reporting or Silent scanner from the TestScanners base. After AttachScanners is
 * given new stat elements, the next read returns just those values, so a test that needs other
 * numbers calls it before reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NGApplicationManager;
using NGScannerCommunication;
using NGSolutionGlobals;
using Xunit;

namespace NGStatisticsTests
{
    public class ConnectedScannerTests : TestScanners
    {
        [Fact]
        public void ReadGroupsStatisticsByCategoryWithUnknownOnesApart()
        {
            StatScanner stats;
            Assert.Equal(GlobalEnumerations.ScannerObjectStates.GetScannerConfigurationStateSuccess, Manager.GetScannerStatistics(Reporting, out stats));

            Assert.True(stats.IsConnectedScanner);
            Assert.False(stats.IsSavedToPC);
            Assert.True(DateTime.Now - stats.TimeStamp < TimeSpan.FromMinutes(1));
            // Key order counts here. Group 99 holds the statistics that have no known category.
            Assert.Equal(new[] { "1", "2", "4", "99" }, stats.StatisticsGroups.Keys);
            Assert.Equal("Time and Usage", stats.StatisticsGroups["1"].Name);
            Assert.Equal(new[] { "3120", "418" }, stats.StatisticsGroups["1"].Items.Select(i => i.DisplayValue));
            Assert.Equal("17", Assert.Single(stats.StatisticsUnknown).Value.DisplayValue);
            // The unknown statistic 9001 shows up twice: in StatisticsUnknown with value 17, and
            // as the only item of group 99.
            Assert.Equal("9001", Assert.Single(stats.StatisticsGroups["99"].Items).ID);
        }

        [Fact]
        public void NoUnknownStatisticsLeavesNoUninstrumentedGroup()
        {
            // Only statistic 101 is reported, which falls in category 1, so no group 99 is built.
            AttachScanners("<stat id=\"101\" value=\"1\"/>");
            StatScanner stats;
            Manager.GetScannerStatistics(Reporting, out stats);
            Assert.Equal(new[] { "1" }, stats.StatisticsGroups.Keys);
            Assert.Empty(stats.StatisticsUnknown);
        }

        [Fact]
        public void RefreshReadsAgainIntoTheSameObjectAndAnnouncesIt()
        {
            StatScanner stats;
            Manager.GetScannerStatistics(Reporting, out stats);
            // This keeps the first object so the test can prove that the refresh fills it in place
            // rather than replacing it. A view bound to that object then hears PropertyChanged.
            StatScanner shown = stats;
            // Setting the time to MinValue lets the later check show that the refresh stamped a
            // new time.
            stats.TimeStamp = DateTime.MinValue;
            List<string> changed = new List<string>();
            stats.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            AttachScanners("<stat id=\"101\" value=\"3121\"/>");

            Assert.Equal(GlobalEnumerations.ScannerObjectStates.ValidObject, Manager.RefreshScannerStatistics(ref stats));

            Assert.Same(shown, stats);
            Assert.Equal("3121", stats.StatisticsGroups["1"].Items[0].DisplayValue);
            Assert.True(stats.TimeStamp > DateTime.MinValue);
            Assert.Contains("StatisticsGroups", changed);
        }

        [Fact]
        public void ResetOfOneCategoryLeavesTheOthersAndResetAllClearsEvery()
        {
            StatScanner stats;
            Manager.GetScannerStatistics(Reporting, out stats);

            // The result is checked on a fresh read, not on the object passed by ref.
            Assert.True(Manager.ResetStatistics(ref stats, "1"));
            Manager.GetScannerStatistics(Reporting, out stats);
            Assert.All(stats.StatisticsGroups["1"].Items, i => Assert.Equal("0", i.DisplayValue));
            // Group 2 and the unknown statistic 9001 keep their values, so a category reset
            // touches only category 1.
            Assert.Equal("152034", stats.StatisticsGroups["2"].Items[0].DisplayValue);
            Assert.Equal("17", stats.StatisticsUnknown["9001"].DisplayValue);

            Assert.True(Manager.ResetAllStatistics(ref stats));
            Manager.GetScannerStatistics(Reporting, out stats);
            // After a full reset, every item in every group reads 0, group 99 included.
            Assert.All(stats.StatisticsGroups.Values.SelectMany(g => g.Items), i => Assert.Equal("0", i.DisplayValue));
        }

        [Fact]
        public void ScannerWithoutStatisticsIsNotSupported()
        {
            StatScanner stats;
            Assert.True(Manager.ScannerSupportStatistics(Reporting));
            // Silent reports no statistics, so the support check fails. The read still returns an
            // object that carries the scanner.
            Assert.False(Manager.ScannerSupportStatistics(Silent));
            Assert.Equal(GlobalEnumerations.ScannerObjectStates.STATObjectNotSupportedException, Manager.GetScannerStatistics(Silent, out stats));
            Assert.Same(Silent, stats.Scanner);
        }

        [Fact]
        public void ScannerThatIsGoneFailsToReadAndToReset()
        {
            StatScanner stats;
            Manager.GetScannerStatistics(Reporting, out stats);
            // Serial S9 matches no attached entry, so reading it fails with CommFailedException.
            RSMScanner gone = new RSMScanner { Model = "SC-4500", SerialNumber = "S9" };

            Assert.Equal(GlobalEnumerations.ScannerObjectStates.CommFailedException, Manager.GetScannerStatistics(gone, out stats));
            Assert.False(Manager.ScannerSupportStatistics(gone));
            // This resets the object returned by that failed read.
            Assert.False(Manager.ResetAllStatistics(ref stats));
        }

        [Fact]
        public async Task FlashRequestReachesAttachedScannersOnly()
        {
            Assert.Equal(RSMStatus.OK, await Manager.SetRSMScannerStateAsync(Reporting, GlobalEnumerations.RSMScannerStates.FLASH_ON, 200));
            // Model SC-9 with no serial matches no entry, so the call fails even within the 200 ms
            // timeout.
            Assert.Equal(RSMStatus.CommunicationFailed,
                await Manager.SetRSMScannerStateAsync(new RSMScanner { Model = "SC-9" }, GlobalEnumerations.RSMScannerStates.FLASH_OFF, 200));
        }

        [Fact]
        public void ScannerIsBusyOnlyWhileTheDataSessionTabIsOpenOnIt()
        {
            // Busy needs both the open data session tab and a matching model and serial. Selecting
            // the scanner alone is not enough.
            Manager.RSMControl.DataViewSelectedScanner = Reporting;
            Assert.False(Manager.IsScannerBusy("SC-4500", "S1"));
            Manager.IsDSLTabOpen = true;
            try
            {
                Assert.True(Manager.IsScannerBusy("SC-4500", "S1"));
                Assert.False(Manager.IsScannerBusy("SC-4500", "S2"));
            }
            finally
            {
                // The finally clears the flag even when an assertion fails.
                Manager.IsDSLTabOpen = false;
            }
        }
    }
}
