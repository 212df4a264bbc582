using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// What the program knows of a scanner's configuration: its state and the ways it connects.
    /// </summary>
    public class Scanner
    {
        public GlobalEnumerations.ScannerObjectStates State { get; set; }
        public List<GlobalEnumerations.ScannerCommunicationMode> SupportedCommunicationModes { get; } = new List<GlobalEnumerations.ScannerCommunicationMode>();
    }
}
