// Code-behind of the wait window; the caller shows it with ShowDialog and closes it.
using System.Windows;

namespace NGDialogs
{
    ///<summary>
    /// A small modal window with an indeterminate progress bar.
    ///</summary>
    public partial class WaitAnimationDialog : Window
    {
        public WaitAnimationDialog()
        {
            InitializeComponent();
        }
    }
}
