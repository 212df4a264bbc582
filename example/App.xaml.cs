using System.Windows;

namespace NGStatisticsExample
{
    /// <summary>
    /// The short host program of the statistics views.
    /// </summary>
    public partial class App : Application
    {
    }
}
