/*
 * Declares StatisticsView as an empty class with a parameterless constructor.
 */
namespace NGStatisticsView
{
    public class StatisticsView
    {
        public StatisticsView()
        {
        }
    }
}
