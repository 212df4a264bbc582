/*
 * Holds one scanner's statistics as bindable properties that ApplicationManager fills and replaces
 * and the views bind to. Every setter goes through Set, which stores the value and raises
 * PropertyChanged with the property's name. StatGroup and StatItem are plain containers without
 * change notification, so edits inside a group show only when the whole StatisticsGroups
 * dictionary is replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using NGScannerCommunication;

namespace NGApplicationManager
{
    /// <summary>
    /// One scanner's statistics, read from the scanner or from a statistics file. Changes are
    /// announced, so a refresh shows in the bound layout.
    /// </summary>
    public class StatScanner : INotifyPropertyChanged
    {
        private RSMScanner scanner;
        private string model, serialNumber, firmware, notes, filename;
        private DateTime timeStamp;
        private bool isConnectedScanner, isSavedToPC;
        /// <summary>
        /// Starts empty, so a StatScanner that was never filled can still be exported or saved,
        /// with header rows and no statistics.
        /// </summary>
        private Dictionary<string, StatGroup> statisticsGroups = new Dictionary<string, StatGroup>();
        private Dictionary<string, StatItem> statisticsUnknown = new Dictionary<string, StatItem>();

        public RSMScanner Scanner { get { return scanner; } set { Set(ref scanner, value); } }
        public string Model { get { return model; } set { Set(ref model, value); } }
        public string SerialNumber { get { return serialNumber; } set { Set(ref serialNumber, value); } }
        public string Firmware { get { return firmware; } set { Set(ref firmware, value); } }
        public DateTime TimeStamp { get { return timeStamp; } set { Set(ref timeStamp, value); } }
        public string Notes { get { return notes; } set { Set(ref notes, value); } }
        public string Filename { get { return filename; } set { Set(ref filename, value); } }
        public bool IsConnectedScanner { get { return isConnectedScanner; } set { Set(ref isConnectedScanner, value); } }
        public bool IsSavedToPC { get { return isSavedToPC; } set { Set(ref isSavedToPC, value); } }

        /// <summary>
        /// The statistics by category key of STATDef.xml; "99" holds the ones it does not define.
        /// </summary>
        public Dictionary<string, StatGroup> StatisticsGroups { get { return statisticsGroups; } set { Set(ref statisticsGroups, value); } }

        /// <summary>
        /// The statistics STATDef.xml does not define, by ID.
        /// </summary>
        public Dictionary<string, StatItem> StatisticsUnknown { get { return statisticsUnknown; } set { Set(ref statisticsUnknown, value); } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event even when the value is unchanged; CallerMemberName supplies the name of
        /// the calling property.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A category: ID is its key in StatisticsGroups and Name is its display text.
    /// </summary>
    public class StatGroup
    {
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Starts empty. FillStatistics appends to it, or for group "99" replaces it with the
        /// undefined items.
        /// </summary>
        public List<StatItem> Items { get; set; } = new List<StatItem>();
    }

    public class StatItem
    {
        /// <summary>
        /// ID is the statistic's ID as used by the scanner, STATDef.xml and statistics files;
        /// DisplayValue is the value as text.
        /// </summary>
        public string ID { get; set; }
        public string Name { get; set; }
        public string DisplayValue { get; set; }
    }
}
