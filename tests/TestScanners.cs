/*
 * Test base that writes a Scanners.xml beside the test binaries, listing two USB scanners of which
 * only the first carries stat entries, and gives each test its own temp folder. xUnit builds a new
 * instance per test, so every test starts from the default file unless it calls AttachScanners
 * again.
 */
using System;
using System.IO;
using NGApplicationManager;
using NGScannerCommunication;

// The manager is one instance over one Scanners.xml, so the tests take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NGStatisticsTests
{
    /// <summary>
    /// Writes the attached scanners the stand-in driver reads and gives a fresh folder per test.
    /// </summary>
    public abstract class TestScanners : IDisposable
    {
        protected readonly ApplicationManager Manager = ApplicationManager.GetManager();
        protected readonly string Folder = Directory.CreateTempSubdirectory("stats").FullName;
        /// <summary>
        /// Model, serial and firmware match the first scanner element written below, so tests can
        /// compare results against it.
        /// </summary>
        protected static readonly RSMScanner Reporting = new RSMScanner { Model = "SC-4500", SerialNumber = "S1", Firmware = "F1" };
        protected static readonly RSMScanner Silent = new RSMScanner { Model = "SC-1100", SerialNumber = "S2", Firmware = "F2" };

        protected TestScanners()
        {
            // The 401 value is entity-escaped and holds a comma and quotes.
            AttachScanners("<stat id=\"101\" value=\"3120\"/><stat id=\"102\" value=\"418\"/><stat id=\"201\" value=\"152034\"/>"
                + "<stat id=\"401\" value=\"Code 128, &quot;GS1&quot;\"/><stat id=\"9001\" value=\"17\"/>");
        }

        protected void AttachScanners(string reportingStatistics)
        {
            // Overwrites any earlier file; the second scanner element is self-closing, so it never
            // has stats.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Scanners.xml"),
                "<scanners><scanner model=\"SC-4500\" serial=\"S1\" firmware=\"F1\" type=\"USB\">" + reportingStatistics + "</scanner>"
                + "<scanner model=\"SC-1100\" serial=\"S2\" firmware=\"F2\" type=\"USB\"/></scanners>");
        }

        public void Dispose()
        {
            // Recursive, so it also removes files a test wrote there.
            Directory.Delete(Folder, true);
        }
    }
}
