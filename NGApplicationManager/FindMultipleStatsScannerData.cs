using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using NGScannerCommunication;
using NGSolutionGlobals;

namespace NGApplicationManager
{
    /// <summary>
    /// The scanner list's data. Changes to the list run synchronously on the list's dispatcher,
    /// so they may come from discovery threads and are done when the call returns.
    /// </summary>
    public class FindMultipleStatsScannerData : INotifyPropertyChanged
    {
        private readonly Dispatcher dispatcher;
        private int onlineSelectedIndex = -1;

        public FindMultipleStatsScannerData(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public ObservableCollection<ScannerEx> OnlineStatsScannerList { get; } = new ObservableCollection<ScannerEx>();

        public GlobalEnumerations.ScannerContext Context { get; set; }

        public int OnlineSelectedIndex
        {
            get { return onlineSelectedIndex; }
            set
            {
                onlineSelectedIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OnlineSelectedIndex)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Adds the scanner unless one with its model and serial number is listed.
        /// </summary>
        public void AddScanner(RSMScanner scanner)
        {
            dispatcher.Invoke(() =>
            {
                if (Find(scanner) == null)
                    OnlineStatsScannerList.Add(new ScannerEx(scanner));
            });
        }

        /// <summary>
        /// Removes the listed scanner with the model and serial number of the given one.
        /// </summary>
        public void RemoveScanner(RSMScanner scanner)
        {
            dispatcher.Invoke(() => OnlineStatsScannerList.Remove(Find(scanner)));
        }

        public void RemoveAll()
        {
            dispatcher.Invoke(OnlineStatsScannerList.Clear);
        }

        private ScannerEx Find(RSMScanner scanner)
        {
            return OnlineStatsScannerList.FirstOrDefault(s => s.Model == scanner.Model && s.SerialNumber == scanner.SerialNumber);
        }
    }
}
