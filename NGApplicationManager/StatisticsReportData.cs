using System.Collections.Generic;
using System.Windows.Controls;

namespace NGApplicationManager
{
    /// <summary>
    /// What the print dialog needs of a statistics view.
    /// </summary>
    public class StatisticsReportData
    {
        public Grid StatData { get; set; }
        public StatScanner StatScanner { get; set; }
        public string TimeStamp { get; set; }
        public List<Expander> ExpList { get; set; }
    }
}
