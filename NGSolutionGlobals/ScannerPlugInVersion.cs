namespace NGSolutionGlobals
{
    /// <summary>
    /// The scanner model and firmware a plug-in is made for.
    /// </summary>
    public class ScannerPlugInVersion
    {
        public string Model { get; set; }
        public string Firmware { get; set; }
    }
}
