// Common file dialogs used by the statistics views.
using Microsoft.Win32;

namespace NGDialogs
{
    ///<summary>
    /// Save-file dialogs for statistics and CSV files.
    ///</summary>
    public static class NGCommonDialogs
    {
        ///<summary>
        /// Asks where to save a statistics file; returns the path, or null when cancelled.
        ///</summary>
        public static string SaveStatistics(string folder, string name, string extension, string filter)
        {
            return ShowSave(folder, name, extension, filter);
        }

        ///<summary>
        /// Asks where to save a CSV export; returns the path, or null when cancelled.
        ///</summary>
        public static string SaveStatisticsCSV(string folder, string name, string extension, string filter)
        {
            return ShowSave(folder, name, extension, filter);
        }

        private static string ShowSave(string folder, string name, string extension, string filter)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.InitialDirectory = folder;
            dlg.FileName = name;
            dlg.DefaultExt = extension;
            dlg.Filter = filter;
            dlg.OverwritePrompt = true;
            return dlg.ShowDialog() == true ? dlg.FileName : null;
        }
    }
}
