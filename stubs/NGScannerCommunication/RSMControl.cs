// Stand-in for the scanner driver: it reaches no device. The attached scanners are the entries
// of Scanners.xml beside the program, and every read or write of a scanner acts on that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using NGSolutionGlobals;

namespace NGScannerCommunication
{
    public enum RSMStatus
    {
        OK,
        NoScannersFound,
        CommunicationFailed
    }

    public class RSMScanner
    {
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string Firmware { get; set; }
        public GlobalEnumerations.ScannerCommunicationMode ScannerType { get; set; }
        public ScannerPlugInVersion LatestPlugIn { get; set; }
    }

    public delegate void RSMScannerDiscoveryEventHandler(object sender, RSMScannerDiscoveryArgs e);

    public class RSMScannerDiscoveryArgs : EventArgs
    {
        public RSMScannerDiscoveryArgs(RSMScanner[] scanners)
        {
            Scanners = scanners;
        }
        public RSMScanner[] Scanners { get; private set; }
    }

    public class GetScannersProgressChangedEventArgs : EventArgs
    {
        public GetScannersProgressChangedEventArgs(List<RSMScanner> scanners)
        {
            Scanners = scanners;
        }
        public List<RSMScanner> Scanners { get; private set; }
    }

    public class RSMAsyncCompletedEventArgs : EventArgs
    {
        public RSMAsyncCompletedEventArgs(RSMStatus status)
        {
            Status = status;
        }
        public RSMStatus Status { get; private set; }
    }

    public class RSMControl
    {
        private readonly string scannersFile = Path.Combine(AppContext.BaseDirectory, "Scanners.xml");
        private readonly object fileLock = new object();
        private readonly object attachedLock = new object();
        private List<RSMScanner> attached;
        private readonly FileSystemWatcher watcher;

        public RSMControl()
        {
            attached = ReadScanners() ?? new List<RSMScanner>();
            watcher = new FileSystemWatcher(Path.GetDirectoryName(scannersFile), Path.GetFileName(scannersFile));
            watcher.Changed += ScannersFile_Changed;
            watcher.Created += ScannersFile_Changed;
            watcher.Deleted += ScannersFile_Changed;
            watcher.Renamed += ScannersFile_Changed;
            watcher.EnableRaisingEvents = true;
        }

        public event RSMScannerDiscoveryEventHandler ScannersFound;
        public event RSMScannerDiscoveryEventHandler ScannersLost;
        public event EventHandler<GetScannersProgressChangedEventArgs> GetLocalScannersProgressChanged;
        public event EventHandler<RSMAsyncCompletedEventArgs> GetLocalScannersCompleted;

        /// <summary>
        /// The scanner that the host's data view works on.
        /// </summary>
        public RSMScanner DataViewSelectedScanner { get; set; }

        /// <summary>
        /// Reads the attached scanners on a background thread: one progress report with the list
        /// (also when it is empty), then the completion, OK when any scanner is attached.
        /// </summary>
        public void GetLocalScannersAsync(Guid requestId)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                List<RSMScanner> scanners = ReadScanners() ?? new List<RSMScanner>();
                GetLocalScannersProgressChanged?.Invoke(this, new GetScannersProgressChangedEventArgs(scanners));
                GetLocalScannersCompleted?.Invoke(this, new RSMAsyncCompletedEventArgs(scanners.Count > 0 ? RSMStatus.OK : RSMStatus.NoScannersFound));
            });
        }

        /// <summary>
        /// The statistic values of the scanner by ID; CommunicationFailed when it is not attached.
        /// </summary>
        public RSMStatus GetStatistics(RSMScanner scanner, out Dictionary<string, string> statistics)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            RSMStatus status = Update(scanner, entry =>
            {
                foreach (XElement stat in entry.Elements("stat"))
                {
                    values[(string)stat.Attribute("id")] = (string)stat.Attribute("value");
                }
                return false;
            });
            statistics = status == RSMStatus.OK ? values : null;
            return status;
        }

        /// <summary>
        /// Sets the given statistics of the scanner to zero; every statistic when ids is null.
        /// </summary>
        public RSMStatus ResetStatistics(RSMScanner scanner, IEnumerable<string> ids)
        {
            return Update(scanner, entry =>
            {
                foreach (XElement stat in entry.Elements("stat").Where(s => ids == null || ids.Contains((string)s.Attribute("id"))))
                {
                    stat.SetAttributeValue("value", "0");
                }
                return true;
            });
        }

        /// <summary>
        /// Sets the scanner's LED and beeper state; CommunicationFailed when the scanner does not
        /// answer within the timeout.
        /// </summary>
        public RSMStatus SetScannerState(RSMScanner scanner, GlobalEnumerations.RSMScannerStates state, int timeout)
        {
            if (!Monitor.TryEnter(fileLock, timeout))
                return RSMStatus.CommunicationFailed;
            try
            {
                return Update(scanner, entry =>
                {
                    entry.SetAttributeValue("state", state.ToString());
                    return true;
                });
            }
            finally
            {
                Monitor.Exit(fileLock);
            }
        }

        /// <summary>
        /// Finds the scanner's entry by model and serial number and hands it to change, saving the
        /// file when change returns true.
        /// </summary>
        private RSMStatus Update(RSMScanner scanner, Func<XElement, bool> change)
        {
            lock (fileLock)
            {
                try
                {
                    XDocument doc = XDocument.Load(scannersFile);
                    XElement entry = doc.Root.Elements("scanner").FirstOrDefault(e =>
                        (string)e.Attribute("model") == scanner.Model && (string)e.Attribute("serial") == scanner.SerialNumber);
                    if (entry == null)
                        return RSMStatus.CommunicationFailed;
                    if (change(entry))
                        doc.Save(scannersFile);
                    return RSMStatus.OK;
                }
                catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException)
                {
                    return RSMStatus.CommunicationFailed;
                }
            }
        }

        /// <summary>
        /// The scanners in the file: none when it is missing, null when it cannot be read.
        /// </summary>
        private List<RSMScanner> ReadScanners()
        {
            lock (fileLock)
            {
                try
                {
                    if (!File.Exists(scannersFile))
                        return new List<RSMScanner>();
                    return XDocument.Load(scannersFile).Root.Elements("scanner").Select(e => new RSMScanner
                    {
                        Model = (string)e.Attribute("model"),
                        SerialNumber = (string)e.Attribute("serial"),
                        Firmware = (string)e.Attribute("firmware"),
                        ScannerType = Enum.TryParse((string)e.Attribute("type"), true, out GlobalEnumerations.ScannerCommunicationMode mode)
                            ? mode : GlobalEnumerations.ScannerCommunicationMode.NONE
                    }).ToList();
                }
                catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Compares the file with the scanners known before and reports the ones added and removed.
        /// A file caught half written is skipped; the next change reads it whole.
        /// </summary>
        private void ScannersFile_Changed(object sender, FileSystemEventArgs e)
        {
            List<RSMScanner> now = ReadScanners();
            if (now == null)
                return;
            RSMScanner[] found, lost;
            lock (attachedLock)
            {
                found = now.Where(s => !attached.Any(a => a.Model == s.Model && a.SerialNumber == s.SerialNumber)).ToArray();
                lost = attached.Where(a => !now.Any(s => a.Model == s.Model && a.SerialNumber == s.SerialNumber)).ToArray();
                attached = now;
            }
            if (lost.Length > 0)
                ScannersLost?.Invoke(this, new RSMScannerDiscoveryArgs(lost));
            if (found.Length > 0)
                ScannersFound?.Invoke(this, new RSMScannerDiscoveryArgs(found));
        }
    }
}
