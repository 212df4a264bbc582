using System;
using System.IO;

namespace NGSolutionGlobals
{
    /// <summary>
    /// Folders the program reads from and writes to.
    /// </summary>
    public static class Paths
    {
        /// <summary>
        /// The program's folder: it holds Specifications\STAT\ and appconfig.xml.
        /// </summary>
        public static string ApplicationData
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// The user's folder for saved statistics, under Documents.
        /// </summary>
        public static string StatisticsPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Scanner Statistics");
    }
}
