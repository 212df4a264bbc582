using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using NGScannerCommunication;

namespace NGApplicationManager
{
    /// <summary>
    /// A scanner as the scanner list shows it, with the state of its item.
    /// </summary>
    public class ScannerEx : INotifyPropertyChanged
    {
        private bool isBusy;
        private Visibility showActionProgress = Visibility.Collapsed;
        private Visibility showActionInfoPanel = Visibility.Collapsed;
        private Visibility showFlashBeepButton = Visibility.Visible;

        public ScannerEx(RSMScanner scanner)
        {
            Scanner = scanner;
        }

        /// <summary>
        /// An item for a scanner that is not attached; the family picks no more than an image,
        /// which the list does not show.
        /// </summary>
        public ScannerEx(string model, string rev, string family)
            : this(new RSMScanner { Model = model, SerialNumber = string.Empty, Firmware = rev })
        {
        }

        public RSMScanner Scanner { get; private set; }
        public string Model { get { return Scanner.Model; } }
        public string SerialNumber { get { return Scanner.SerialNumber; } }
        public bool IsBusy { get { return isBusy; } set { Set(ref isBusy, value); } }
        public Visibility ShowActionProgress { get { return showActionProgress; } set { Set(ref showActionProgress, value); } }
        public Visibility ShowActionInfoPanel { get { return showActionInfoPanel; } set { Set(ref showActionInfoPanel, value); } }
        public Visibility ShowFlashBeepButton { get { return showFlashBeepButton; } set { Set(ref showFlashBeepButton, value); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
