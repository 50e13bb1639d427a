namespace VALBERIO.WinCE
{
    /// <summary>
    /// The scanner driver's settings: the HKLM key (the same key BarcodeScanner reads the scanner
    /// flag from) and the keyboard-wedge value under it (1 = wedge on).
    /// </summary>
    internal static class RegistryValues
    {
        internal static readonly string ScannerBase = StringTable.LookupString(-217965750);
        internal const string Postamble = "Postamble";
    }
}
