/*
 * WPF code-behind for a user control whose constructor builds it from its XAML markup.
 */
using System.Windows.Controls;

namespace NGStatisticsView
{
    /// <summary>
    /// StatisticsViewScannerHeader
    /// </summary>
    public partial class StatisticsViewScannerHeader : UserControl
    {
        public StatisticsViewScannerHeader()
        {
            // Named elements from the markup stay null until this call returns.
            InitializeComponent();
        }
    }
}
