using System.Windows.Controls;

namespace NGCompositeControls
{
    /// <summary>
    /// Shows that work is going on: an indeterminate progress bar.
    /// </summary>
    public partial class NGBusyIndicator : UserControl
    {
        public NGBusyIndicator()
        {
            InitializeComponent();
        }
    }
}
