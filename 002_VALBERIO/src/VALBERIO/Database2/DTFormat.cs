namespace VALBERIO.Database2
{
    /// <summary>
    /// The paging requests of ReloadDataTable: newest page, newer page, older page, oldest page.
    /// </summary>
    public static class DTFormat
    {
        public const char Top = 'T';
        public const char Up = 'U';
        public const char Down = 'D';
        public const char Bottom = 'B';
    }
}
