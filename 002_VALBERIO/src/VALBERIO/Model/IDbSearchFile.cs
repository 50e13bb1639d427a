namespace VALBERIO.Model
{
    /// <summary>
    /// A SQLite file beside the exe that a lookup searches: its file name, the table searched
    /// and the lookup options.
    /// </summary>
    public interface IDbSearchFile
    {
        string RealFileName { get; }

        LookupFlags Flags { get; }

        string GetTableName();
    }
}
