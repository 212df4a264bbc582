using System.Windows;

namespace NGSolutionGlobals
{
    /// <summary>
    /// The application-wide action event; it bubbles from the menus to the host window.
    /// </summary>
    public static class NGGlobalActionsRoutedEvents
    {
        public static readonly RoutedEvent NGActionRoutedEvent = EventManager.RegisterRoutedEvent(
            "NGAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NGGlobalActionsRoutedEvents));
    }

    public class NGGlobalActionsRoutedEventArgs : RoutedEventArgs
    {
        public GlobalEnumerations.GlobalActions ConfigMenuAction { get; set; }
        public object DataObject { get; set; }
    }
}
